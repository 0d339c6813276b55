/*
 * These tests check the music objects through worked examples: transposing pitches and degrees,
 * measuring intervals, moving between degrees and notes in a key, producing LilyPond strings and
 * MIDI numbers, realizing chords, and generating tempos and metres. An Interval is a number with a
 * quality, and these assertions show quality 0 as major or perfect and -1 as minor or diminished.
 * A negative number means downward, and numbers above 8 are compound intervals.
 */
using System.Collections.Generic;
using MusicObjects;
using Xunit;

public class MusicObjectsTests
{
    static string Name(Pitch p) => p.GetPitchName();

    /// <summary>
    /// Returns the pitch after transposing it in place, so each assertion fits in one line.
    /// </summary>
    static Pitch Transposed(Pitch p, int number, int quality)
    {
        p.PitchTranspose(new Interval(number, quality));
        return p;
    }

    [Fact]
    public void Transposition()
    {
        PitchClass e = new PitchClass(PitchName.E, 0);
        // E up a major third (3, 0) gives G#; on the next lines, C down a major third gives Ab.
        e.PitchClassTranspose(new Interval(3, 0));
        Assert.Equal("G#", e.GetPitchClassName());
        PitchClass c = new PitchClass(PitchName.C, 0);
        c.PitchClassTranspose(new Interval(-3, 0));
        Assert.Equal("Ab", c.GetPitchClassName());

        // Going down from C5 to A crosses the C boundary, so the octave drops to 4. E5 down a
        // third stays in octave 5 as C5.
        Assert.Equal("Ab4", Name(Transposed(new Pitch(PitchName.C, 0, 5), -3, 0)));
        Assert.Equal("C5", Name(Transposed(new Pitch(PitchName.E, 0, 5), -3, 0)));
        // (10, -1) is a minor tenth, an octave plus a minor third: A4 up a minor third is C5, and
        // one more octave gives C6.
        Assert.Equal("C6", Name(Transposed(new Pitch(PitchName.A, 0, 4), 10, -1)));
        Assert.Equal("B5", Name(Transposed(new Pitch(PitchName.C, 0, 5), 7, 0)));
        // B5 down a minor seventh gives C#5. C5 down a minor ninth (an octave plus a minor second)
        // gives B3.
        Assert.Equal("C#5", Name(Transposed(new Pitch(PitchName.B, 0, 5), -7, -1)));
        Assert.Equal("B3", Name(Transposed(new Pitch(PitchName.C, 0, 5), -9, -1)));

        CompleteNote note = new CompleteNote(PitchName.C, 0, 5, new Duration(1, 8));
        note.CompleteNoteTranspose(new Interval(-3, 0));
        Assert.Equal("Ab4[1/8]", note.GetName());

        ExtendedDegree one = new ExtendedDegree(DegreeName.I, 5);
        // Transposed returns a new degree and leaves the original at octave 5. A step of -8 lands
        // on the same degree one octave lower, and a step of -2 moves to the adjacent degree, so
        // steps count both ends like interval numbers.
        ExtendedDegree down = one.Transposed(new Step(-8));
        Assert.Equal((DegreeName.I, 4), (down.degreename, down.octave));
        Assert.Equal(5, one.octave);
        ExtendedDegree second = one.Transposed(new Step(-2));
        Assert.Equal((DegreeName.VII, 4), (second.degreename, second.octave));
        ExtendedDegree up = new ExtendedDegree(DegreeName.VI, 4).Transposed(new Step(3));
        Assert.Equal((DegreeName.I, 5), (up.degreename, up.octave));
    }

    [Fact]
    public void IntervalMeasures()
    {
        Interval i = new Interval(0, 0);
        // The interval is written into i. E to G# is (3, 0), and B to F is a diminished fifth,
        // which carries B back to F.
        i.GetPitchClassInterval(new PitchClass(PitchName.E, 0), new PitchClass(PitchName.G, 1));
        Assert.Equal((3, 0, "Major Third"), (i.number, i.quality, i.GetName()));
        i.GetPitchClassInterval(new PitchClass(PitchName.B, 0), new PitchClass(PitchName.F, 0));
        Assert.Equal((5, -1, "Diminished Fifth"), (i.number, i.quality, i.GetName()));
        PitchClass b = new PitchClass(PitchName.B, 0);
        b.PitchClassTranspose(i);
        Assert.Equal("F", b.GetPitchClassName());

        // C5 to E6 is a tenth, (10, 0). C5 down to B4 is (-2, -1), a descending minor second.
        i.GetPitchInterval(new Pitch(PitchName.C, 0, 5), new Pitch(PitchName.E, 0, 6));
        Assert.Equal((10, 0), (i.number, i.quality));
        i.GetPitchInterval(new Pitch(PitchName.C, 0, 5), new Pitch(PitchName.B, 0, 4));
        Assert.Equal((-2, -1), (i.number, i.quality));

        Heptatonic minor = new Heptatonic(Heptatonic.Mode.Minor);
        i.GetDegreeInterval(new Degree(DegreeName.I), new Degree(DegreeName.III), minor);
        Assert.Equal((3, -1), (i.number, i.quality));
        i.GetDegreeInterval(new Degree(DegreeName.VI), new Degree(DegreeName.I), new Heptatonic(Heptatonic.Mode.Major));
        Assert.Equal((3, -1), (i.number, i.quality));

        // In major, I5 down to III4 is a descending minor sixth (-6, -1). In minor, I4 up to III5
        // is a minor tenth (10, -1).
        i.GetExtendedDegreeInterval(new ExtendedDegree(DegreeName.I, 5), new ExtendedDegree(DegreeName.III, 4), new Heptatonic(Heptatonic.Mode.Major));
        Assert.Equal((-6, -1), (i.number, i.quality));
        i.GetExtendedDegreeInterval(new ExtendedDegree(DegreeName.I, 4), new ExtendedDegree(DegreeName.III, 5), minor);
        Assert.Equal((10, -1), (i.number, i.quality));

        // Octaves of 7 are removed while the sign is kept, but a seventh stays 7: 14 gives 7, 9
        // gives 2, and -14 gives -7.
        foreach (var (compound, simple) in new[] { (7, 7), (14, 7), (9, 2), (-14, -7) })
        {
            i = new Interval(compound, 0);
            i.ReduceToSimple();
            Assert.Equal(simple, i.number);
        }
    }

    [Fact]
    public void DegreesAndNotesInAKeyWithSharps()
    {
        PitchClass aMajor = new PitchClass(PitchName.A, 0);
        // VII of D major is C#, and III of A minor is C natural.
        Assert.Equal("C#", new Degree(DegreeName.VII).ToPitchClass(Heptatonic.Mode.Major, new PitchClass(PitchName.D, 0)).GetPitchClassName());
        Assert.Equal("C", new Degree(DegreeName.III).ToPitchClass(Heptatonic.Mode.Minor, aMajor).GetPitchClassName());

        CompleteDegreeSequence degrees = new CompleteDegreeSequence();
        degrees.content.Add(new CompleteDegree(DegreeName.I, 4, new Duration(1, 4)));
        degrees.content.Add(new CompleteDegree(DegreeName.III, 4, new Duration(1, 2)));
        CompleteNoteSequence notes = degrees.ToCompleteNoteSequence(Heptatonic.Mode.Major, aMajor);
        Assert.Equal(new[] { "A4[1/4]", "C#5[1/2]" }, notes.content.ConvertAll(n => n.GetName()));
        Assert.Equal(notes.content[1].GetName(), degrees.content[1].ToCompleteNote(Heptatonic.Mode.Major, aMajor).GetName());

        CompleteDegree back = notes.content[1].ToCompleteDegree(Heptatonic.Mode.Major, aMajor);
        // Converting C#5 back in A major gives III, degree octave 4, with the half-note duration
        // kept.
        Assert.Equal((DegreeName.III, 4, 2), (back.degreename, back.octave, back.duration.denominator));
        // C natural is not in A major: no degree matches.
        Assert.Equal(99, new CompleteNote(PitchName.C, 0, 5, new Duration(1, 4)).ToCompleteDegree(Heptatonic.Mode.Major, aMajor).duration.numerator);
    }

    [Fact]
    public void LilyPondStringsMidiNumbersAndNames()
    {
        // Octave 4 takes no mark, octave 3 adds ",", and octave 6 adds "''". A flat adds "es", a
        // sharp "is" and a double flat "eses". Every string ends with a space.
        Assert.Equal("bes, ", new Pitch(PitchName.B, -1, 3).ToLilyPondString());
        Assert.Equal("fis'' ", new Pitch(PitchName.F, 1, 6).ToLilyPondString());
        Assert.Equal("c ", new Pitch(PitchName.C, 0, 4).ToLilyPondString());
        Assert.Equal("deses' ", new Pitch(PitchName.D, -2, 5).ToLilyPondString());

        // A default pitch is MIDI 60, and A4 is 57, so octave 5 here is the octave starting at
        // MIDI 60. C flat 5 and B4 share 59, and B#5 equals C6 at 72.
        Assert.Equal(60, new Pitch().ToMidiNoteNumber());
        Assert.Equal(57, new Pitch(PitchName.A, 0, 4).ToMidiNoteNumber());
        Assert.Equal(59, new Pitch(PitchName.C, -1, 5).ToMidiNoteNumber());
        Assert.Equal(72, new Pitch(PitchName.B, 1, 5).ToMidiNoteNumber());

        Assert.Equal("Minor Third", new Interval(10, -1).GetName());
        Assert.Equal("Augmented Fourth", new Interval(4, 1).GetName());
        // The compound 8 is named as a unison, and an unknown quality such as 5 gives "Unknown".
        Assert.Equal("Perfect Unison", new Interval(8, 0).GetName());
        Assert.Equal("Unknown Second", new Interval(2, 5).GetName());
    }

    [Fact]
    public void ChordRealization()
    {
        string Realize(DegreeChord.HenarmonicChord chord) =>
            string.Join(" ", new DegreeChord(new Degree(DegreeName.I), chord).Realize(4).ConvertAll(e => e.degreename + "" + e.octave));

        Assert.Equal("I4 III4 V4", Realize(DegreeChord.HenarmonicChord.TriadRootPosition));
        // In each inversion the root at octave 4 comes first, and the other voices fall below it
        // in octave 3.
        Assert.Equal("I4 V3 III3", Realize(DegreeChord.HenarmonicChord.TriadFirstInversion));
        Assert.Equal("I4 III3 V3 VII3", Realize(DegreeChord.HenarmonicChord.SeventhFirstInversion));
        Assert.Equal("I4 V3 II3", Realize(DegreeChord.HenarmonicChord.SuspendedFirstInversion));
    }

    [Fact]
    public void HighestLowestAndOctaveChanger()
    {
        CompleteNoteSequence notes = new CompleteNoteSequence();
        // An empty sequence reports C5, the same as the default pitch.
        Assert.Equal("C5", Name(notes.FindHighestPitch()));
        notes.content.Add(new CompleteNote(PitchName.E, 0, 5, new Duration(1, 4)));
        notes.content.Add(new CompleteNote(PitchName.B, 1, 5, new Duration(1, 4)));
        notes.content.Add(new CompleteNote(PitchName.C, 0, 6, new Duration(1, 4)));
        notes.content.Add(new CompleteNote(PitchName.G, 0, 4, new Duration(1, 4)));

        // B#5 is reported as the highest, even though C6 comes later and has the same MIDI number,
        // 72.
        Assert.Equal("B#5", Name(notes.FindHighestPitch()));
        Assert.Equal("G4", Name(notes.FindLowestPitch()));
        // Every note moves down one octave, and spelling and durations are kept.
        notes.OctaveChanger(-1);
        Assert.Equal(new List<string> { "E4[1/4]", "B#4[1/4]", "C5[1/4]", "G3[1/4]" }, notes.content.ConvertAll(n => n.GetName()));
    }

    [Fact]
    public void TempoAndMetre()
    {
        (TempoSpeed, int, int)[] ranges =
        {
            (TempoSpeed.VerySlow, 24, 40), (TempoSpeed.Slow, 40, 60), (TempoSpeed.Moderato, 60, 90),
            (TempoSpeed.Fast, 109, 156), (TempoSpeed.VeryFast, 140, 199)
        };
        foreach ((TempoSpeed speed, int low, int high) in ranges)
        {
            for (int i = 0; i < 200; i++)
            {
                Tempo tempo = new Tempo(speed);
                Assert.InRange(tempo.bpm, low, high);
                Assert.False(string.IsNullOrEmpty(tempo.marking));
            }
        }

        // 5/8 counts as simple, while 6/8 does so only when the third argument is true.
        Assert.True(new Metre(5, 8, false).simple);
        Assert.False(new Metre(6, 8, false).simple);
        Assert.True(new Metre(6, 8, true).simple);
    }
}
