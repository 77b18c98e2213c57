/*
 * Draws one square board box with Unity's immediate-mode GUI, coloured by team and by a life
 * value. A caller sets left, right, top and bottom, then calls Make to derive Size and Pad; Paint
 * depends on both. On its first call, Paint builds three one-pixel textures. On every call it
 * recolours the base pixel and stretches it over the box. It then adds a translucent grey layer:
 * this layer blinks with Novelty on real boxes and always shows on others. Real boxes with low
 * life also get a dark central mark.
 */
using System;
using UnityEngine;

namespace DallaNo
{
    public class Box
    {
        public Texture2D Image;
        public Texture2D TopImage;
        public Texture2D DeathMark;

        public int left;
        public int right;
        public int top;
        public int bottom;
        public int Size;

        public bool Real;
        public int Pad;

        private bool Made;
        private float EmptyIntensity = 0.9F;

        public void Make()
        {
            this.Make(true);
        }

        public void Make(bool Real)
        {
            this.Real = Real;

            // Size is the shorter side, so the box stays square and anchored at its top-left
            // corner; for example, left 0, right 50, top 0 and bottom 40 give 40.
            this.Size = Math.Min(this.right - this.left, this.bottom - this.top);
            // Pad is a third of Size, truncated: Size 40 gives 13, leaving a 14-pixel central
            // square for the death mark.
            this.Pad = (int)(0.33F * this.Size);
        }

        public void Paint(int TeamCode, float Life, float Novelty)
        {
            var Model = 3;

            // Textures are created once per instance; after that, Image is recoloured in place on
            // each call.
            if (!this.Made)
            {
                this.Image = ImageFactory.CreateTexture(this.EmptyIntensity, this.EmptyIntensity, this.EmptyIntensity, 1);
                this.TopImage = ImageFactory.CreateTexture(0.5F, 0.5F, 0.5F, 0.6F);
                this.DeathMark = ImageFactory.CreateTexture(0, 0, 0, 0.9F);

                this.Made = true;
            } 

            switch (TeamCode)
            {
                case Team.Owner:
                    this.Image.SetPixel(0, 0, this.Hue(true, Life, Model));
                    break;

                case Team.Guest:
                    this.Image.SetPixel(0, 0, this.Hue(false, Life, Model));
                    break;

                default:
                    this.Image.SetPixel(0, 0, new Color(this.EmptyIntensity, this.EmptyIntensity, this.EmptyIntensity));
                    break;
            }

            // Apply uploads the SetPixel change, so the new colour is the one drawn.
            this.Image.Apply();

            GUI.DrawTexture(new Rect(this.left, this.top, this.Size, this.Size), this.Image);

            if (this.Real)
            {
                if (Novelty > 0)
                {
                    // Novelty is scaled to quarters and rounded, and the overlay shows only on
                    // even results: 0.2 gives 1 and no overlay, while 0.5 gives 2 and an overlay.
                    // The box flickers as Novelty changes.
                    var T = (int)Math.Round(Novelty * 4);
                    if (T % 2 == 0)
                    {
                        GUI.DrawTexture(new Rect(this.left, this.top, this.Size, this.Size), this.TopImage);
                    }
                }
                // Life must be above zero and at most 0.1; zero life shows no mark.
                if (Life > 0 && Life <= 0.1F)
                {
                    GUI.DrawTexture(new Rect(this.left + this.Pad, this.top + this.Pad, this.Size - 2 * this.Pad, this.Size - 2 * this.Pad), this.DeathMark);
                }
            }
            else
            {
                GUI.DrawTexture(new Rect(this.left, this.top, this.Size, this.Size), this.TopImage);
            }
        }

        /// <summary>
        /// Own side is red and the other side blue, with Life setting green; Paint always passes
        /// Model 3, where Life 1 gives pure red or blue and Life 0 gives yellow or cyan.
        /// </summary>
        private Color Hue(bool My, float Life, int Model)
        {
            switch (Model)
            {
                case 1:
                    return My ? new Color(1F, Life, 0F) : new Color(0F, Life, 1F);
                case 2:
                    return My ? new Color(1F, 1 - Life, 0F) : new Color(0F, 1 - Life, 1F);
                case 3:
                    return My ? new Color(1F, 1 - Sigma(Life), 0F) : new Color(0F, 1 - Sigma(Life), 1F);

                default:
                    return new Color(0F, 0F, 0F);
            }
        }

        private float Intensity(float Value)
        {
            return 1 - Value;
        }

        /// <summary>
        /// Two parabola halves join at 0.5 into an S-curve on 0 to 1: 0.25 maps to 0.125, and 0.75
        /// to 0.875.
        /// </summary>
        private float Sigma(float Value)
        {
            return Value <= 0.5F ? this.Squared(Value) : 1 - this.Squared(1 - Value);
        }

        private float Squared(float Value)
        {
            Value *= 2;

            return 0.5F * (Value * Value);
        }
    }
}
