/*
 * Builds the ordered list of credit sections, each pairing a heading key with its list of names.
 * GetGameCredits makes a new list on every call, in a fixed order. The Title property turns a
 * section's stored key into text through Localization each time it is read, not once when the
 * section is built.
 */
using System.Collections.Generic;

public class GameCredits {
    /// <summary>
    /// Holds the raw localization key, not display text; rows without a heading use an empty key.
    /// </summary>
    string title;
    public List<string> Names;

    public GameCredits(string _title, List<string> names) {
        title = _title;
        Names = names;
    }

    public string Title {
        get {
            // The key is resolved on each read, so the result depends on Localization's state at
            // that moment.
            return Localization.Localize(title);
        }
    }

    public static List<GameCredits> GetGameCredits() {
        List<GameCredits> gameCredits = new List<GameCredits>();

        gameCredits.Add(new GameCredits(string.Empty, new List<string>() { "Dustoff Heli Rescue" }));
        // An empty key paired with one empty name gives a row with no text of its own, separating
        // the groups.
        gameCredits.Add(new GameCredits(string.Empty, new List<string>() { string.Empty }));

        gameCredits.Add(new GameCredits("CREDITS_developed_by", new List<string>() { "ZALDEREX-GAMES Ltd." }));
        gameCredits.Add(new GameCredits("CREDITS_original_idea_by", new List<string>() { "Alex Morgan" }));
        gameCredits.Add(new GameCredits("CREDITS_design", new List<string>() { "Alex Morgan", "Chris Bennett", "Dana Whitfield" }));
        gameCredits.Add(new GameCredits("CREDITS_development", new List<string>() { "Dana Whitfield", "Evan Holloway", "Frank Delaney", "Grant Ellison", "Henry Calloway", "Chris Bennett" }));
        gameCredits.Add(new GameCredits("CREDITS_environment_art", new List<string>() { "Ian Prescott", "Dana Whitfield", "Jack Thornton", "Kyle Ashford" }));
        gameCredits.Add(new GameCredits("CREDITS_sfx", new List<string>() { "Liam Harper" }));
        gameCredits.Add(new GameCredits("CREDITS_qa", new List<string>() { "Mark Sutton", "Nathan Reid", "Oliver Finch", "Paul Whitaker", "Quinn Foster", "Ryan Caldwell", "Sam Porter" }));
        gameCredits.Add(new GameCredits("CREDITS_special_thanks", new List<string>() { "Tina Marsh", "Victor Hale", "Walter Brooks" }));
        gameCredits.Add(new GameCredits("CREDITS_audio_engine", new List<string>() { "FMOD Studio by Firelight Technologies" }));
        gameCredits.Add(new GameCredits(string.Empty, new List<string>() { string.Empty }));

        // The closing line sits under an empty key rather than a localized heading.
        gameCredits.Add(new GameCredits(string.Empty, new List<string>() { "Copyright © 2014 Zalderex Games Ltd. All rights reserved." }));

        return gameCredits;
    }

}
