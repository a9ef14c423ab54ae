/*
 * Drives a Game through comma-separated command strings and checks the story section, the tile
 * tray, the input row, the score and the undo history that result. Each test builds fresh games
 * through Play, which sends every command to Game.Command in order, so each assertion reflects
 * that exact sequence. Extra string arguments go to the Game constructor and switch behaviours
 * such as default transitions, letter scoring and tray ordering. Parallel runs are disabled for
 * the assembly, so the static Random seed set in one test is not changed by another test running
 * at the same time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StoryTests
{
    /// <summary>
    /// Tray and Input read the available tiles and the spelled row back as single upper-case words.
    /// </summary>
    static string Tray(Game game) => game.swapper.availableSet.GetKeyword().word;
    static string Input(Game game) => game.swapper.wordInput.GetKeyword().word;

    /// <summary>
    /// Splitting an empty string yields one empty element, so Play("") still sends one empty
    /// command before returning.
    /// </summary>
    static Game Play(string commands, params string[] args)
    {
        var game = new Game(args);
        foreach (var command in commands.Split(','))
        {
            game.Command(command);
        }
        return game;
    }

    [Fact]
    public void StartShowsFirstSectionTrayAndTitle()
    {
        var game = Play("");
        var renderer = game.swapper.sectionRenderer;
        Assert.Equal(game.story[0].text, renderer.text.text);
        Assert.Equal(20f, renderer.text.fontSize);
        Assert.Equal(Color.white, renderer.text.color);
        // The first section always opens with these six tiles in this order, and the score text
        // stays blank until a word counts.
        Assert.Equal("BOATRW", Tray(game));
        var tile = game.swapper.availableSet.GetComponentsInChildren<Letter>()[0];
        Assert.Equal("B", tile.letterText.text);
        Assert.Equal("3", tile.valueText.text);
        Assert.Equal("", game.wordTracker.scoreText.text);
        Assert.Equal("WORDS", game.title.GetKeyword().word);
        // Clicking a title tile leaves the title intact and puts nothing into the input row.
        game.title.GetComponentsInChildren<Button>()[0].onClick.Invoke();
        Assert.Equal("WORDS", game.title.GetKeyword().word);
        Assert.Equal("", Input(game));
    }

    [Fact]
    public void KeysAndClicksMoveTiles()
    {
        // Trace: "b" moves B out of BOATRW, "click tray 0" then takes the new first tile O, and Q
        // has no tile, so nothing else moves.
        var game = Play("b,click tray 0,Q");
        Assert.Equal("BO", Input(game));
        Assert.Equal("ATRW", Tray(game));
        Assert.False(game.swapper.sectionRenderer.GetComponentInChildren<ShowIfEmpty>().target.gameObject.activeSelf);
        // Letters sent back, by click or Backspace, go to the end of the tray: B gives ATRWB, then
        // O gives ATRWBO.
        game.Command("click input 0");
        Assert.Equal("O", Input(game));
        Assert.Equal("ATRWB", Tray(game));
        game.Command("Backspace");
        Assert.Equal("", Input(game));
        Assert.Equal("ATRWBO", Tray(game));
        Assert.True(game.swapper.sectionRenderer.GetComponentInChildren<ShowIfEmpty>().target.gameObject.activeSelf);
    }

    [Fact]
    public void UnknownLetterMakesNoTile()
    {
        var game = Play("");
        // An unknown character yields null and adds no tile.
        Assert.Null(game.swapper.availableSet.Generate("?", null));
        Assert.Equal("BOATRW", Tray(game));
    }

    [Fact]
    public void LocalTransitionMovesTheStoryOn()
    {
        // ROW uses R, O and W from BOATRW, so BAT is left over and is what the history entry
        // records.
        var game = Play("row,Return");
        Assert.Equal(game.story[1], game.swapper.currentSection);
        Assert.Equal(game.story[1].text, game.swapper.sectionRenderer.text.text);
        Assert.Equal("SWIMET", Tray(game));
        Assert.Equal("", Input(game));
        Assert.Equal("Words: 1", game.wordTracker.scoreText.text);
        Assert.Equal("BAT", game.swapper.history[0].availableLetters);
    }

    [Fact]
    public void TransitionsGoLocalThenGlobalKeywordThenDefault()
    {
        // ROW then SWIM reach story[2], BOAT from the start reaches story[4], and BO changes no
        // section and stays in the input row.
        var game = Play("row,Return,swim,Return");
        Assert.Equal(game.story[2], game.swapper.currentSection);
        game = Play("boat,Return");
        Assert.Equal(game.story[4], game.swapper.currentSection);
        game = Play("bo,Return");
        Assert.Equal(game.story[0], game.swapper.currentSection);
        Assert.Equal("BO", Input(game));
    }

    [Fact]
    public void WordsThatLeadNowhereScoreOnce()
    {
        // With default transitions off, the second BAT is not counted again, and the final bare
        // Return leaves the input empty with all six tiles back.
        var game = Play("bat,Return,bat,Return,Return", "enableDefaultTransition=false");
        Assert.Equal(game.story[0], game.swapper.currentSection);
        Assert.Equal("", Input(game));
        Assert.Equal(6, Tray(game).Length);
        Assert.Equal("Words: 1", game.wordTracker.scoreText.text);
        Assert.Equal("BAT ", game.wordTracker.wordList.text);

        // With letter scoring, BAT and TAB score 5 each, for 10 in total, and each list line
        // carries a tab, the score and a newline.
        game = Play("bat,Return,tab,Return", "enableDefaultTransition=false", "useLetterScore=true");
        Assert.Equal("Words: 10", game.wordTracker.scoreText.text);
        Assert.Equal("BAT \t5\nTAB \t5\n", game.wordTracker.wordList.text);
    }

    [Fact]
    public void TrayAfterAMoveFollowsTheMode()
    {
        // After ROW and SWIM the tray is MEHO by default, HOME with fixed order, and END after
        // HOME is played.
        Assert.Equal("MEHO", Tray(Play("row,Return,swim,Return")));
        Assert.Equal("HOME", Tray(Play("row,Return,swim,Return", "fixedOrderForFixedLetters=true")));
        Assert.Equal("END", Tray(Play("row,Return,swim,Return,home,Return")));
        var tray = Tray(Play("row,Return", "minimizeLetters=false"));
        Assert.Equal("AT", tray.Substring(0, 2));
        // The middle two letters are sorted before comparing, since E and S may come in either
        // order.
        Assert.Equal("ES", string.Concat(tray.Substring(2, 2).OrderBy(c => c)));
        Assert.Equal("WIM", tray.Substring(4));
        Assert.Equal(4, Tray(Play("row,Return", "minimizeLetters=false", "addMissingRequiredLetters=false")).Length);
    }

    [Fact]
    public void UndoGoesBackWithItsTray()
    {
        // Undo on the first section changes nothing; after a move, undo puts the leftover BAT
        // first and ROW's letters after it, and drops the typed S.
        var game = Play("Escape");
        Assert.Equal(game.story[0], game.swapper.currentSection);
        Assert.Equal("BOATRW", Tray(game));
        game = Play("row,Return,s,Escape");
        Assert.Equal(game.story[0], game.swapper.currentSection);
        Assert.Equal(game.story[0].text, game.swapper.sectionRenderer.text.text);
        Assert.Equal("BATWOR", Tray(game));
        Assert.Equal("", Input(game));
        Assert.Empty(game.swapper.history);
    }

    [Fact]
    public void ShuffleLaysTheKeywordAtTheFrontOnceTheChanceIsFull()
    {
        // Four shuffles keep the same six letters in some order, so the comparison sorts them; the
        // fifth puts ROW in front.
        var game = Play("space,space,space,space");
        Assert.Equal("ABORTW", string.Concat(Tray(game).OrderBy(c => c)));
        game.Command("space");
        Assert.StartsWith("ROW", Tray(game));

        // Seeding makes the shuffle repeatable, and the replaced hint curve is 0 at 4 and 1 at 5.
        Random.InitState(1);
        game = Play("space,space,space,space,row,Return");
        game.swapper.availableSet.hintCurve = new AnimationCurve(new Keyframe(4f, 0f), new Keyframe(5f, 1f));
        game.Command("space");
        Assert.False(Tray(game).StartsWith("WEST"));
    }

    [Fact]
    public void NewSectionsKeepThePreviousOnes()
    {
        // With createNewSections, the played section stays on screen in its committed colour,
        // keeps ROW and ignores clicks on its tiles.
        var game = Play("row,Return", "createNewSections=true");
        var renderers = game.swapper.sectionContainer.sectionParent.GetComponentsInChildren<SectionRenderer>();
        Assert.Equal(2, renderers.Length);
        Assert.Equal(renderers[0].committedColor, renderers[0].text.color);
        Assert.Equal("ROW", renderers[0].input.GetKeyword().word);
        Assert.Equal(game.story[1].text, renderers[1].text.text);
        renderers[0].input.GetComponentsInChildren<Button>()[0].onClick.Invoke();
        Assert.Equal("ROW", renderers[0].input.GetKeyword().word);
        Assert.Equal("SWIMET", Tray(game));
        // Undo removes the newer renderer, makes the older one current again, restores white text
        // and clears the input.
        game.Command("Escape");
        Assert.Single(game.swapper.sectionContainer.sectionParent.GetComponentsInChildren<SectionRenderer>());
        Assert.Equal(renderers[0], game.swapper.sectionRenderer);
        Assert.Equal(Color.white, renderers[0].text.color);
        Assert.Equal("", Input(game));
    }

    [Fact]
    public void RestartGoesBackToTheFirstSection()
    {
        // Restart after a move brings back the first section's text and its full starting tray.
        var game = Play("row,Return,restart");
        Assert.Equal(game.story[0].text, game.swapper.sectionRenderer.text.text);
        Assert.Equal("BOATRW", Tray(game));
    }
}
