/*
 * Draws Unity immediate-mode GUI controls on a grid of square cells, working from cell coordinates
 * instead of pixels. Setup builds the shared styles and changes the global GUI.skin fonts, so it
 * must run before any drawing method that uses those styles. Origin stores a screen offset that
 * Span adds to every rectangle, so each Origin call moves all controls drawn after it. Button,
 * LargeButton and Toggle report a click by calling the caller's delegate with a caller-supplied
 * string.
 */
using System;
using UnityEngine;


namespace DallaNo {
	public class VI {

		/// <summary>
		/// Receives the Value string given to Button, LargeButton or Toggle when that control is
		/// clicked.
		/// </summary>
		public delegate void EventAction (string value);

		/// <summary>
		/// Set by Setup but never read in this class, so callers can check it to run Setup only
		/// once.
		/// </summary>
		public static bool IsSetup = false;
		public static int Border = 1;
		/// <summary>
		/// Side length of one grid cell in pixels, used by both Span and Origin.
		/// </summary>
		public static float CellSize = 40f;
		/// <summary>
		/// Pixels trimmed from each side of a span, which leaves a gap of twice this value between
		/// neighbouring controls.
		/// </summary>
		public static float Padding = 1f;

		/// <summary>
		/// Anchor value meaning "centre". Any other anchor measures non-negative offsets from the
		/// top or left edge and negative offsets from the bottom or right edge.
		/// </summary>
		public static int Center = 0;

		public static int MediumFontSize = 14;
		public static int LargeFontSize = 20;

		/// <summary>
		/// Pixel position of cell (0,0). Origin writes it and Span adds it.
		/// </summary>
		private static float OriginX;
		private static float OriginY;
		private static GUIStyle LargeTitleStyle;
		private static GUIStyle PanelStyle;
		private static GUIStyle LargeButtonStyle;
		private static GUIStyle OnButtonStyle;
		private static GUIStyle LargeLabelStyle;

		/// <summary>
		/// Besides creating the private styles, this edits the shared GUI.skin button, text field
		/// and label, so those changes also reach GUI code outside this class.
		/// </summary>
		public static void Setup () {
			IsSetup = true;

			LargeTitleStyle = new GUIStyle ("box");
			LargeTitleStyle.fontSize = LargeFontSize;
			LargeTitleStyle.fontStyle = FontStyle.Bold;
			LargeTitleStyle.padding = new RectOffset (0, 0, 8, 0);

			PanelStyle = new GUIStyle ("box");
			PanelStyle.fontSize = MediumFontSize;
			PanelStyle.fontStyle = FontStyle.Bold;

			OnButtonStyle = new GUIStyle ("box");
			OnButtonStyle.fontSize = MediumFontSize;
			OnButtonStyle.fontStyle = FontStyle.Bold;
			OnButtonStyle.padding = new RectOffset (0, 0, 11, 0);
			OnButtonStyle.normal.textColor = new Color (1f, 0.75f, 0.25f);

			LargeButtonStyle = new GUIStyle ("button");
			LargeButtonStyle.fontSize = LargeFontSize;
			LargeButtonStyle.fontStyle = FontStyle.Bold;

			GUI.skin.button.fontSize = MediumFontSize;
			GUI.skin.button.fontStyle = FontStyle.Bold;

			GUI.skin.textField.fontSize = MediumFontSize;
			GUI.skin.textField.fontStyle = FontStyle.Bold;

			GUI.skin.label.font = GUI.skin.font;
			GUI.skin.label.fontSize = MediumFontSize;

			LargeLabelStyle = new GUIStyle ("label");
			LargeLabelStyle.fontSize = LargeFontSize;
			LargeLabelStyle.fontStyle = FontStyle.Bold;
			LargeLabelStyle.padding = new RectOffset (0, 0, 10, 0);
		}

		// ============================================================
		// ▐ Borderless ✺
		// ------------------------------------------------------------

		public static void Frame (float Col1, float Row1, float Col2, float Row2) {
			// Negative padding grows the box outward by Padding, so it encloses the padded
			// controls drawn in the same cells.
			GUI.Box (Span (Col1, Row1, Col2, Row2, -Padding), string.Empty);
		}

		public static void Panel (string Text, float Col1, float Row1, float Col2,float Row2) {
			GUI.Box (Span (Col1, Row1, Col2, Row2), Text, PanelStyle);
		}

		public static void Panel (float Col1, float Row1, float Col2,float Row2) {
			GUI.Box (Span (Col1, Row1, Col2, Row2), string.Empty, PanelStyle);
		}

		public static void LargeTitle (string Text, float Col1, float Row1, float Col2, float Row2) {
			GUI.Box (Span (Col1, Row1, Col2, Row2), Text, LargeTitleStyle);
		}

		public static void Label (string Text, float Col1, float Row1, float Col2, float Row2) {
			GUI.Label (Span (Col1, Row1, Col2, Row2), Text);
		}

		public static void LargeLabel (string Text, float Col1, float Row1, float Col2, float Row2) {
			GUI.Label (Span (Col1, Row1, Col2, Row2), Text, LargeLabelStyle);
		}

		// ============================================================
		// ▐ Interactive ✺
		// ------------------------------------------------------------

		public static string Input (string Text, float Col1, float Row1, float Col2, float Row2) {
			return GUI.TextField (Span (Col1, Row1, Col2, Row2), Text);
		}

		public static void Button (string Text, EventAction Action, string Value, float Col1, float Row1, float Col2, float Row2) {
			if (GUI.Button (Span (Col1, Row1, Col2, Row2), Text)) {
				Action (Value);
			}
		}

		public static void LargeButton (string Text, EventAction Action, string Value, float Col1, float Row1, float Col2, float Row2) {
			if (GUI.Button (Span (Col1, Row1, Col2, Row2), Text, LargeButtonStyle)) {
				Action (Value);
			}
		}

		/// <summary>
		/// When On, two boxes are drawn in place of a button, so the control cannot be clicked and
		/// Action is not called. When off, it behaves exactly like Button.
		/// </summary>
		public static void Toggle (string Text, EventAction Action, string Value, bool On, float Col1, float Row1, float Col2, float Row2) {
			if (On) {
				// The plain box supplies the background, and the styled box on top adds the
				// highlighted text.
				GUI.Box (Span (Col1, Row1, Col2, Row2), string.Empty);
				GUI.Box (Span (Col1, Row1, Col2, Row2), Text, OnButtonStyle);
			} else {
				Button (Text, Action, Value, Col1, Row1, Col2, Row2);
			}
		}

		// ============================================================
		// ▐ Spanning ✺
		// ------------------------------------------------------------

		public static Rect Span (float Col1, float Row1, float Col2, float Row2) {
			return Span (Col1, Row1, Col2, Row2, Padding);
		}

		/// <summary>
		/// Column and row ranges are inclusive. With CellSize 40, Padding 1 and a zero origin,
		/// columns 2 to 3 give x = 81 and width = 2*40-2 = 78.
		/// </summary>
		public static Rect Span (float Col1, float Row1, float Col2, float Row2, float Padding) {
			return new Rect (OriginX + Col1 * CellSize + Padding, OriginY + Row1 * CellSize + Padding, (Col2 - Col1 + 1) * CellSize - 2f * Padding, (Row2 - Row1 + 1) * CellSize - 2f * Padding);
		}

		// ============================================================
		// ▐ Positioning ✺
		// ------------------------------------------------------------

		public static void Origin (float Col, float Row, int Anchor) {
			Origin (Col, Row, Anchor, Anchor);
		}

		/// <summary>
		/// On an 800-pixel-wide screen, Col -5 with a non-centre anchor gives OriginX = 800-200 =
		/// 600. Col -2 with the centre anchor gives 400-80 = 320.
		/// </summary>
		public static void Origin (float Col, float Row, int AnchorX, int AnchorY) {
			if (AnchorX == Center) {
				OriginX = 0.5f * Screen.width + Col * CellSize;
			} else {
				if (Col >= 0) {
					OriginX = Col * CellSize;
				} else {
					OriginX = Screen.width + Col * CellSize;
				}
			}

			if (AnchorY == Center) {
				OriginY = 0.5f * Screen.height + Row * CellSize;
			} else {
				if (Row >= 0) {
					OriginY = Row * CellSize;
				} else {
					OriginY = Screen.height + Row * CellSize;
				}
			}
		}

	}

}
