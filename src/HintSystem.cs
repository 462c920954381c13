/*
 * Supplies localized hint and slogan text: a hint is picked at random, and slogans come in a
 * rotating order whose position is stored in PlayerPrefs, so it carries over between runs. Each
 * list is built on first access. Every item keeps its key and passes it through
 * Localization.Localize whenever Name is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HintSystem
{
    static List<Hint> _hints = null;

    public static List<Hint> Hints
    {
        get
        {
            if (_hints == null)
            {
                _hints = new List<Hint>();
                _hints.Add(new Hint("HINT_1"));
                _hints.Add(new Hint("HINT_2"));
                _hints.Add(new Hint("HINT_3"));
                _hints.Add(new Hint("HINT_4"));
                _hints.Add(new Hint("HINT_5"));
                _hints.Add(new Hint("HINT_6"));
                _hints.Add(new Hint("HINT_7"));
                _hints.Add(new Hint("HINT_8"));
                _hints.Add(new Hint("HINT_9"));
                _hints.Add(new Hint("HINT_10"));
            }
            return _hints;
        }
    }

    public static string GetRandomHint()
    {       
        // The int overload of Random.Range excludes its upper bound, so any of the ten entries can
        // be returned and none past the end.
        return Hints[UnityEngine.Random.Range(0, Hints.Count)].Name;
    }

    static List<Slogen> _slogens;
    public static List<Slogen> Slogens
    {
        get
        {
            if (_slogens == null)
            {
                _slogens = new List<Slogen>();
                _slogens.Add(new Slogen("SLOGEN_1"));
                _slogens.Add(new Slogen("SLOGEN_2"));
                _slogens.Add(new Slogen("SLOGEN_3"));
                _slogens.Add(new Slogen("SLOGEN_4"));
                _slogens.Add(new Slogen("SLOGEN_5"));
                _slogens.Add(new Slogen("SLOGEN_6"));
                _slogens.Add(new Slogen("SLOGEN_7"));
                _slogens.Add(new Slogen("SLOGEN_8"));
                _slogens.Add(new Slogen("SLOGEN_9"));
            }
            return _slogens;
        }
    }

    public static string GetNextSlogen()
    {
        // Wraps to the first slogan after the ninth; for example, a stored index of 9 becomes 0.
        if (SlogenIndex >= Slogens.Count)
        {
            SlogenIndex = 0;
        }
               // The post-increment reads the stored position and then writes position plus one
               // back to PlayerPrefs, so successive calls cycle through 0 to 8.
               return Slogens[SlogenIndex++].Name;
    }

    public static int SlogenIndex
    {
        get { return PlayerPrefs.GetInt("hr_slogenindex", 0); }
        set { PlayerPrefs.SetInt("hr_slogenindex", value); }
    }

}

public class Slogen
{
    string _name;
    public Slogen(string name)
    {
        _name = name;
    }

    public string Name
    {
        // Localizes on every read rather than once at construction.
        get { return Localization.Localize(_name); }
    }
}

public class Hint
{

    string _name;

    public Hint(string name)
    {
        _name = name;
    }

    public string Name
    {
        get { return Localization.Localize(_name); }
    }
}
