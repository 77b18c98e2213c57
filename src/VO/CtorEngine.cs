/*
 * A Unity component drives a game through the string Stage: OnGUI draws the screen for the current
 * stage, and Update advances play. Buttons and toggles each pass a callback plus a literal
 * argument, which either changes Stage or writes a Party setting. Game actions reach the Party as
 * string arrays through post. After each post, bind copies values read back by key into the fields
 * the play screen draws. Start creates and sets up the Party before Unity runs the first Update or
 * OnGUI that use it.
 */
using System;
using UnityEngine;
using DallaNo;

public class CtorEngine : MonoBehaviour
{
    /// <summary>
    /// Chooses both what OnGUI draws and what Update does; "start" has no screen and lasts a single
    /// Update.
    /// </summary>
    private string Stage = "open";

    private Party party;
    private Vector3 MouseStart = Vector3.zero;
    private Vector3 MouseEnd = Vector3.zero;
    /// <summary>
    /// Seconds accumulated since the last "step" post, measured against party.step.
    /// </summary>
    private float Elapsed = 0;

    /// <summary>
    /// Display text overwritten by bind; these defaults only show before the first bind.
    /// </summary>
    private string OwnerTimer = "00:00";
    private string OwnerAdd = "00:00";
    private string OwnerMove = "00:00";
    private string OwnerResult = String.Empty;
    private string GuestResult = String.Empty;
    private string TurnElapsed = String.Empty;
    private int OwnerScore = 0;
    private int GuestScore = 0;

    private void OnGUI()
    {
        if (!VI.IsSetup)
        {
            VI.Setup();
        }

        switch (Stage)
        {
            case "play":
                this.ShowPlayScreen();
                break;

            case "open":
                this.ShowOpenScreen();
                break;

            case "options":
                this.ShowOptionsScreen();
                break;

            case "help":
                this.ShowHelpScreen();
                break;
        }
    }

    private void Start()
    {
        this.party = new Party();
        this.party.setup();
    }

    private void Update()
    {
        switch (Stage)
        {
            case "play":
                // The check runs before this frame's deltaTime is added, and the reset drops any
                // excess: with a step of 1.0 reached at 1.02, the 0.02 is lost.
                if (this.Elapsed >= party.step)
                {
                    this.Elapsed = 0;

                    this.party.post(new string[] { "step" });
                    this.bind();
                }

                this.Elapsed += Time.deltaTime;

                // A press stores the start point and a release posts the drag. A release with no
                // press seen while playing reuses the previous MouseStart, or Vector3.zero.
                if (Input.GetMouseButtonDown(0))
                {
                    this.MouseStart = Input.mousePosition;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    this.MouseEnd = Input.mousePosition;

                    // Coordinates are truncated to int, and y is flipped because
                    // Input.mousePosition counts from the bottom: with Screen.height 800, y 100
                    // becomes 700.
                    this.party.post(new string[] { "go", String.Empty + (int)this.MouseStart.x, String.Empty + (Screen.height - (int)this.MouseStart.y), String.Empty + (int)this.MouseEnd.x, String.Empty + (Screen.height - (int)this.MouseEnd.y) });
                    this.bind();
                }
                break;

            case "start":
                // Posted once, after which Stage moves to play so stepping begins on the next
                // Update. OnGUI has no "start" case, so nothing is drawn for that frame.
                this.party.post(new string[] { "start" });
                this.bind();

                this.Stage = "play";
                break;
        }
    }

    /// <summary>
    /// Callback for game commands such as "done"; binding right after the post keeps the shown
    /// values current.
    /// </summary>
    private void Post(String Value)
    {
        this.party.post(new string[] { Value });
        this.bind();
    }

    private void SwitchStage(String Value)
    {
        this.Stage = Value;
    }

    private void SetPartyDuration(String Value)
    {
        // Single.Parse throws on non-numeric text; the options screen passes only fixed digit
        // strings.
        this.party.PartyDuration = Single.Parse(Value);
    }

    private void SetTurnDuration(String Value)
    {
        this.party.TurnDuration = Single.Parse(Value);
    }

    private void SetHandicap(String Value)
    {
        this.party.HandicapCount = Int32.Parse(Value);
    }

    private void Skip(String Value)
    {
    }

    #region VI

    private void ShowOpenScreen()
    {
        VI.Origin(0, 0, VI.Center);

        VI.LargeTitle("CTOR Mobile", -4, -6, 3, -6);

        VI.LargeButton("Start", this.SwitchStage, "start", -2, 0, 1, 0.5F);
        VI.Button("Options", this.SwitchStage, "options", -2, 2, 1, 2);
        VI.Button("Help", this.SwitchStage, "help", -2, 3.5F, 1, 3.5F);
        VI.Label(" (c) 2014 Sample Studio Ltd.", -2, 5, 2, 5);
    }

    private void ShowPlayScreen()
    {
        this.ShowFieldPanel();

        VI.Origin(0, 0, VI.Center);

        // The 00 format pads each score to two digits, so 7 shows as 07.
        VI.LargeTitle(String.Format(" Sun   {0:00} : {1:00}   Cloud", this.OwnerScore, this.GuestScore), -4, -6, 3, -6);

        // A non-empty owner result ends the turn controls and shows the result with a New Game
        // button that returns to the open screen.
        if (this.OwnerResult.Length > 0)
        {
            VI.LargeTitle(this.OwnerResult, +1, +5, 3, +5);
            VI.Button("New Game", this.SwitchStage, "open", -4, +5, -2, +5);
        }
        else
        {
            VI.Label(this.OwnerTimer, -4, +5.25F, -1, +5.25F);
            VI.LargeTitle(this.TurnElapsed, -2, +5, -1, +5);
            VI.Button("Done", this.Post, "done", 0, +5, 1, +5);
            VI.Label(String.Format("+{0}  ^{1}", this.OwnerAdd, this.OwnerMove), +3, +5.25F, 5, +5.25F);
        }
    }

    private void ShowOptionsScreen()
    {
        VI.Origin(0, 0, VI.Center);

        VI.LargeTitle("Options", -4, -6, 3, -6);

        VI.Button("x", this.SwitchStage, "open", 3, -6, 3, -6);
        VI.LargeLabel("Game Duration (minutes)", -4, -4, 2, -4);
        // Each toggle shows as selected when the current setting equals its value, and hands its
        // value text to the setter. Exact float comparison holds because only whole numbers are
        // ever parsed in.
        VI.Toggle("5", this.SetPartyDuration, "5", this.party.PartyDuration == 5, -4, -3, -3, -3);
        VI.Toggle("3", this.SetPartyDuration, "3", this.party.PartyDuration == 3, -2, -3, -1, -3);
        VI.Toggle("2", this.SetPartyDuration, "2", this.party.PartyDuration == 2, 0, -3, 1, -3);
        VI.Toggle("1", this.SetPartyDuration, "1", this.party.PartyDuration == 1, 2, -3, 3, -3);
        VI.LargeLabel("Turn Duration (seconds)", -4, -2, 2, -2);
        VI.Toggle("5", this.SetTurnDuration, "5", this.party.TurnDuration == 5, -4, -1, -3, -1);
        VI.Toggle("4", this.SetTurnDuration, "4", this.party.TurnDuration == 4, -2, -1, -1, -1);
        VI.Toggle("3", this.SetTurnDuration, "3", this.party.TurnDuration == 3, 0, -1, 1, -1);
        VI.Toggle("2", this.SetTurnDuration, "2", this.party.TurnDuration == 2, 2, -1, 3, -1);
        VI.LargeLabel("Handicap (chips)", -4, 0, 2, 0);
        VI.Toggle("12", this.SetHandicap, "12", this.party.HandicapCount == 12, -4, 1, -3, 1);
        VI.Toggle("8", this.SetHandicap, "8", this.party.HandicapCount == 8, -2, 1, -1, 1);
        VI.Toggle("4", this.SetHandicap, "4", this.party.HandicapCount == 4, 0, 1, 1, 1);
        VI.Toggle("0", this.SetHandicap, "0", this.party.HandicapCount == 0, 2, 1, 3, 1);
        VI.LargeButton("Start", this.SwitchStage, "start", -2, 4, 1, 4.5F);
    }

    private void ShowHelpScreen()
    {
        VI.Origin(0, 0, VI.Center);

        VI.LargeTitle("Help", -4, -6, 3, -6);

        VI.Button("x", this.SwitchStage, "open", 3, -6, 3, -6);
        VI.Button("Close", this.SwitchStage, "open", -2, 4, 1, 4);
    }

    private void ShowFieldPanel()
    {
        this.party.display();
    }

    #endregion

    /// <summary>
    /// Runs after every post so the fields drawn by OnGUI match Party. Each key must match one
    /// Party answers to through port.
    /// </summary>
    private void bind()
    {
        this.OwnerResult = this.party.port<string>("owner.result");
        this.GuestResult = this.party.port<string>("guest.result");
        this.OwnerScore = this.party.port<int>("owner.score");
        this.GuestScore = this.party.port<int>("guest.score");

        this.OwnerTimer = this.party.port<string>("owner.timer");
        this.OwnerAdd = this.party.port<string>("owner.add");
        this.OwnerMove = this.party.port<string>("owner.move");
        this.TurnElapsed = this.party.port<string>("TurnElapsed");
    }
}
