/*
 * Drives CtorEngine through a Host, which runs Start and one frame when it is built; xUnit makes a
 * new ScreenTests, and so a new Host, for each test. Press clicks the centre of a button found in
 * GUI.Elements, which holds what the last frame drew, and Shows searches the same list. Each check
 * therefore sees the screen as it stood after the last press or wait.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The screens, through CtorEngine as the console host drives it.
public class ScreenTests
{
    private readonly Host Host = new Host();

    // The last button of that text: on the options screen the turn's and the handicap's rows come after the game's.
    private void Press(string Text)
    {
        // Last throws InvalidOperationException when the last frame drew no such button.
        var Position = GUI.Elements.Last(Element => Element.Kind == "Button" && Element.Text == Text).Rect;

        // A click is a drag that ends where it starts, and Drag runs three frames.
        this.Host.Drag(Position.x + Position.width / 2, Position.y + Position.height / 2, Position.x + Position.width / 2, Position.y + Position.height / 2);
    }

    private static bool Shows(string Kind, string Text)
    {
        return GUI.Elements.Any(Element => Element.Kind == Kind && Element.Text == Text);
    }

    [Fact]
    public void TheReadmeSessionStartsTheGameAndAddsAChip()
    {
        var Output = new StringWriter();

        // Each line is one command: "show" prints every element of the last frame, and "play"
        // matches no command form, so it comes back as an error line.
        this.Host.Run(new StringReader("click 240 430\nclick 240 400\nshow\nplay\n"), Output);

        Assert.Contains("Box (81, 161, 318, 38)  Sun   01 : 00   Cloud", Output.ToString());
        Assert.Contains("Texture (225, 385, 29, 29) RGBA(1.00,", Output.ToString());
        Assert.Contains("Not a command: play", Output.ToString());
    }

    [Fact]
    public void OptionsAndHelpOpenAndCloseBackToTheOpenScreen()
    {
        foreach (var Close in new[] { "Options x", "Help x", "Help Close" })
        {
            this.Press(Close.Split(' ')[0]);

            Assert.True(Shows("Box", Close.Split(' ')[0]));

            this.Press(Close.Split(' ')[1]);

            Assert.True(Shows("Box", "CTOR Mobile"));
        }
    }

    [Fact]
    public void TheOptionsChosenAreInForceInTheGameStartedFromThere()
    {
        this.Press("Options");
        this.Press("1");
        this.Press("2");
        this.Press("4");

        Assert.True(Shows("Box", "1") && Shows("Box", "2") && Shows("Box", "4"));

        this.Press("Start");

        Assert.True(Shows("Box", " Sun   04 : 00   Cloud"));
        Assert.True(Shows("Label", "01:00"));

        // At 0.02 s a frame, 2.5 s gives Math.Round(125), which is 125 frames.
        this.Host.Wait(2.5F);

        Assert.True(Shows("Box", " Sun   04 : 02   Cloud"));
    }

    [Fact]
    public void DoneHandsTheTurnToTheComputer()
    {
        this.Press("Start");
        this.Press("Done");

        Assert.True(Shows("Box", " Sun   00 : 02   Cloud"));
        Assert.True(Shows("Label", "+2  ^2"));
    }

    [Fact]
    public void TheGameEndsWithItsResultAndNewGameOpensAgain()
    {
        this.Press("Options");
        this.Press("1");
        this.Press("Start");
        // 70 s at 0.02 s a frame is 3500 frames, enough for the game to run out.
        this.Host.Wait(70);

        Assert.True(Shows("Box", "LOST"));
        Assert.False(Shows("Button", "Done"));

        this.Press("New Game");

        Assert.True(Shows("Box", "CTOR Mobile"));
    }
}
