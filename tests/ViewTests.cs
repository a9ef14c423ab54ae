/*
 * Checks the achievement list and its timed pop-ups, the story and list scrollers, the font, word
 * tracker serialization and the Damping helpers. Each test builds its own Game and drives it with
 * Game.Command, where "wait" steps advance time so delays and damping can be measured. Entry looks
 * up list rows by key, including inactive ones, because the achievement view starts hidden.
 */
using System;
using System.IO;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class ViewTests
{
    static AchievementRenderer Entry(Game game, string key)
    {
        // Passing true includes inactive children; First throws if no row has the key.
        return game.achievements.achievementContainer.GetComponentsInChildren<AchievementRenderer>(true).First(r => r.achievement.key == key);
    }

    [Fact]
    public void UnlockRaisesOnePopUpOnTime()
    {
        var game = new Game();
        // Both rows exist before anything unlocks, while the view itself is hidden.
        Assert.Equal(2, game.achievements.achievementContainer.GetComponentsInChildren<AchievementRenderer>(true).Length);
        Assert.False(game.achievements.achievementView.gameObject.activeSelf);
        game.Command("row");
        game.Command("Return");
        var entry = Entry(game, "sailor");
        Assert.True(entry.unlockedVisual.gameObject.activeSelf);
        Assert.False(entry.lockedVisual.gameObject.activeSelf);
        Assert.Equal("S", entry.letter.text);
        Assert.False(Entry(game, "castaway").unlocked);
        // The pop-up appears at 2.0 seconds, not at 1.9, and stays until 5.0 seconds, gone only
        // after the further 0.1.
        game.Command("wait 1.9");
        Assert.Empty(game.popUps.GetComponentsInChildren<AchievementRenderer>());
        game.Command("wait 0.1");
        Assert.Equal("Sailor", game.popUps.GetComponentInChildren<AchievementRenderer>().title.text);
        game.Command("wait 2.9");
        Assert.Single(game.popUps.GetComponentsInChildren<AchievementRenderer>());
        game.Command("wait 0.1");
        Assert.Empty(game.popUps.GetComponentsInChildren<AchievementRenderer>());
        // Undoing and replaying ROW raises no second pop-up within 3 seconds.
        game.Command("Escape");
        game.Command("row");
        game.Command("Return");
        game.Command("wait 3");
        Assert.Empty(game.popUps.GetComponentsInChildren<AchievementRenderer>());
    }

    [Fact]
    public void UnknownAchievementKeyLogsAnError()
    {
        var game = new Game();
        var error = new StringWriter();
        var console = Console.Error;
        // Console.Error is redirected to capture the log and restored before the asserts run, so a
        // failing assert leaves output on the real stream.
        Console.SetError(error);
        game.Command("boat");
        game.Command("Return");
        Console.SetError(console);
        Assert.Equal("No achievement for lost", error.ToString().Trim());
        Assert.DoesNotContain(game.achievements.achievementContainer.GetComponentsInChildren<AchievementRenderer>(true), r => r.unlocked);
    }

    [Fact]
    public void ShownListTakesTheKeys()
    {
        var game = new Game();
        game.Command("row");
        game.Command("Return");
        // While the view is shown, SWIM and Return move nothing, and Escape hides the view without
        // undoing the section.
        game.Command("Slash");
        Assert.True(game.achievements.achievementView.gameObject.activeSelf);
        game.Command("swim");
        game.Command("Return");
        game.Command("Escape");
        Assert.False(game.achievements.achievementView.gameObject.activeSelf);
        Assert.Equal(game.story[1], game.swapper.currentSection);
        Assert.Equal("SWIMET", game.swapper.availableSet.GetKeyword().word);
        game.Command("Question");
        // UpArrow then moves the list scroller and leaves the story scroller's target at 0.
        game.Command("UpArrow");
        Assert.True(game.listScroller.targetScrollPosition > 0f);
        Assert.Equal(0f, game.storyScroller.targetScrollPosition);
        game.Command("X");
        Assert.False(game.achievements.shown);
    }

    [Fact]
    public void StoryScrollsDampedByKeysAndWheel()
    {
        var game = new Game();
        var scrollRect = game.storyScroller.scrollRect;
        Assert.Equal(1f, game.cover.image.color.a);
        game.Command("row");
        game.Command("Return");
        // After a move, the scroll position sits between 0.5 and 0.99 and damps to 0 within 2
        // seconds while the cover fades out.
        Assert.InRange(scrollRect.verticalNormalizedPosition, 0.5f, 0.99f);
        game.Command("wait 2");
        Assert.Equal(0f, scrollRect.verticalNormalizedPosition, 2);
        Assert.Equal(0f, game.cover.image.color.a);
        game.Command("UpArrow");
        // UpArrow adds 0.1, PageUp adds 0.5 to reach 0.6, and a wheel delta of 2 lowers it by 0.1
        // to 0.5.
        Assert.Equal(0.1f, game.storyScroller.targetScrollPosition, 4);
        game.Command("PageUp");
        Assert.Equal(0.6f, game.storyScroller.targetScrollPosition, 4);
        game.Command("wheel 2");
        Assert.Equal(0.5f, game.storyScroller.targetScrollPosition, 4);
        // Once the pointer has left, a raw wheel event leaves the target unchanged.
        game.storyScroller.OnPointerExit(null);
        Host.Send(new UnityEngine.Event { type = UnityEngine.EventType.ScrollWheel, delta = new Vector2(0f, 2f) });
        Assert.Equal(0.5f, game.storyScroller.targetScrollPosition, 4);
        // DownArrow steps from the current position, giving 1 - 0.1 = 0.9 rather than going down
        // from the old target.
        scrollRect.verticalNormalizedPosition = 1f;
        game.Command("DownArrow");
        Assert.Equal(0.9f, game.storyScroller.targetScrollPosition, 4);
    }

    [Fact]
    public void FontIsPutOnTheText()
    {
        var game = new Game();
        Assert.Equal(game.fontLoader.fontAsset.font, game.wordTracker.scoreText.font);
    }

    [Fact]
    public void SerializationKeepsBothSets()
    {
        var game = new Game();
        game.wordTracker.RecordWord(new KeywordData { word = "BAT", score = 5 });
        game.wordTracker.OnBeforeSerialize();
        // Nulling both collections proves OnAfterDeserialize rebuilds them: the used word BAT and
        // a dictionary of 16 entries that accepts SWIM.
        game.wordTracker.usedWords = null;
        game.wordTracker.dictionary = null;
        game.wordTracker.OnAfterDeserialize();
        Assert.Equal(new[] { "BAT" }, game.wordTracker.usedWords);
        Assert.Equal(16, game.wordTracker.dictionary.Count);
        Assert.True(game.wordTracker.IsValid("SWIM"));
    }

    [Fact]
    public void DampMovesHalfwayAndNotAtZeroTime()
    {
        // When both times are 0.02 the value lands halfway, from 0 to 10 gives 5, and a zero
        // second time gives no movement.
        Assert.Equal(5f, Utils.Damping.Damp(0f, 10f, 0.02f, 0.02f), 4);
        Assert.Equal(0f, Utils.Damping.Damp(0f, 10f, 0.02f, 0f));
        Assert.Equal(0.5f, Utils.Damping.Damp(new Color(0f, 0f, 0f, 0f), Color.white, 0.02f, 0.02f).r, 4);
        Assert.Equal(5f, Utils.Damping.Damp(new Vector3(0f, 0f, 0f), new Vector3(0f, 10f, 0f), 0.02f, 0.02f).y, 4);
        // Halfway from the identity to a half turn about z is a quarter turn, whose z component is
        // sqrt(0.5).
        var half = Utils.Damping.Damp(new Quaternion(0f, 0f, 0f, 1f), new Quaternion(0f, 0f, 1f, 0f), 0.02f, 0.02f);
        Assert.Equal(MathF.Sqrt(0.5f), half.z, 4);
    }
}
