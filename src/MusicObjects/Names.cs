/*
 * Names for the seven pitch letters and the seven scale degrees, and five tempo speeds from
 * slowest to fastest.
 */
namespace MusicObjects
{
    public enum PitchName
    {
        C,
        D,
        E,
        F,
        G,
        A,
        B
    }

    public enum DegreeName
    {
        I,
        II,
        III,
        IV,
        V,
        VI,
        VII
    }

    public enum TempoSpeed
    {
        VerySlow,
        Slow,
        Moderato,
        Fast,
        VeryFast
    }
}
