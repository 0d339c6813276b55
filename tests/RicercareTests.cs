/*
 * Tests the Ricercare composer and the DiatonicMatrixTwo chord matrix. The scenario tests build a
 * fresh piece, empty its sequence lists by reflection and seed Unity's random generator. They then
 * invoke one private texture method by name and parse the LilyPond score text it leaves with
 * regular expressions. The matrix tests call the public matrix methods directly and check counts,
 * orderings and the intervals between the three built voices. Span and SequenceLengths turn chords
 * and staff text into numbers the assertions compare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MusicBrain;
using MusicObjects;
using Xunit;

public class RicercareTests
{
    /// <summary>
    /// Steps from lowest to highest voice, the sum of both intervals less one each; {8,1} gives 7 +
    /// 0 = 7 and {8,8} gives 14.
    /// </summary>
    static int Span(int[] chord) => chord[0] - 1 + chord[1] - 1;

    /// <summary>The score block of one texture, written from a fresh piece with the given seed.</summary>
    static string Texture(string name, int seed)
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        MainScript.username = "Ada";
        Ricercare ricercare = new Ricercare();
        // Emptied so whatever the constructor left in these lists does not mix into the texture
        // the test invokes.
        foreach (string sequences in new[] { "completeDegreeSequences", "completeNoteSequences" })
            ((IList)typeof(Ricercare).GetField(sequences, flags).GetValue(ricercare)).Clear();
        // Seeding just before the call makes each seed give one repeatable texture for the method
        // named, such as "Fibonacci" or "Melodia".
        UnityEngine.Random.seed = seed;
        typeof(Ricercare).GetMethod(name, flags).Invoke(ricercare, null);
        // Only the score block is returned, not the header the full file adds.
        return ricercare.lilypond_score;
    }

    /// <summary>Each sequence's length in whole notes, the sequences ending at their fermatas.</summary>
    static List<double> SequenceLengths(string staff)
    {
        List<double> lengths = new List<double>();
        // The last piece is the text after the final fermata, which callers skip by looping to
        // Count - 1.
        foreach (string sequence in staff.Split("\\fermata"))
        {
            double length = 0, tuplet = 1;
            // The three alternatives are a tuplet opener with its ratio, any closing brace, and a
            // duration right after a chord's closing '>'. With \tuplet 3/2 { the factor becomes
            // 2/3, so each >8 adds (2/3)/8 = 1/12 of a whole note. A brace outside a tuplet just
            // sets the factor back to its default of 1.
            foreach (Match m in Regex.Matches(sequence, @"\\tuplet (\d+)/(\d+) \{|\}|>(\d+)"))
            {
                if (m.Groups[1].Success)
                    tuplet = double.Parse(m.Groups[2].Value) / double.Parse(m.Groups[1].Value);
                else if (m.Value == "}")
                    tuplet = 1;
                else
                    length += tuplet / int.Parse(m.Groups[3].Value);
            }
            lengths.Add(length);
        }
        return lengths;
    }

    [Fact]
    public void ComposesAWholeLilyPondFile()
    {
        MainScript.username = "Ada";
        string lilypond = new Ricercare().lilypond;

        Assert.StartsWith("\\header {", lilypond);
        Assert.Contains("\\line { Ada \\italic (ghost) }", lilypond);
        Assert.Contains("\\score {", lilypond);
        Assert.Contains("\\new Staff = \"up\"", lilypond);
        Assert.Contains("\\new Staff = \"down\"", lilypond);
        Assert.Contains("\\layout", lilypond);
        Assert.Contains("\\midi { } }", lilypond);
        // Equal counts of opening and closing braces; nesting order is not checked.
        Assert.Equal(lilypond.Count(c => c == '{'), lilypond.Count(c => c == '}'));
    }

    [Fact]
    public void FibonacciStavesEndEachSequenceTogether()
    {
        for (int seed = 0; seed < 40; seed++)
        {
            // Everything before the lower staff's declaration, the upper staff included, lands in
            // staves[0].
            string[] staves = Texture("Fibonacci", seed).Split("\\new Staff = \"down\"");
            List<double> up = SequenceLengths(staves[0]), down = SequenceLengths(staves[1]);
            Assert.Equal(up.Count, down.Count);
            for (int i = 0; i < up.Count - 1; i++)
                Assert.Equal(up[i], down[i], 9);
        }
    }

    [Fact]
    public void MelodiaDoublesATwoNoteChordsFirstNoteAnOctaveBelow()
    {
        // One octave down in LilyPond's absolute pitch marks: "c''" becomes "c'" and "c" becomes
        // "c,".
        static string Down(string note) => note.EndsWith("'") ? note[..^1] : note + ",";
        int twoNoteChords = 0;
        for (int seed = 0; seed < 10; seed++)
        {
            string[] staves = Texture("Melodia", seed).Split("\\new Staff = \"down\"");
            string[] up = staves[0].Split("\\fermata"), down = staves[1].Split("\\fermata");
            for (int i = 0; i < up.Length - 1; i++)
            {
                // A first note of length 8 followed by "--[", a second note and an optional third;
                // groups 1 to 3 hold those notes.
                MatchCollection chords = Regex.Matches(up[i], @" (\S+) 8--\[(\S+) (?: (\S+) )?\]");
                // Lower-staff notes with lengths 4., 4 or 8, matched to the upper chords by
                // position j.
                MatchCollection lower = Regex.Matches(down[i], @"(\S+) (?:4\.|4|8) ");
                for (int j = 0; j < chords.Count; j++)
                {
                    Group first = chords[j].Groups[1], second = chords[j].Groups[2];
                    // Three-note chords, and chords whose second note already doubles the first an
                    // octave down, are left out.
                    if (chords[j].Groups[3].Success || Down(first.Value) == second.Value)
                        continue;
                    twoNoteChords++;
                    Assert.Equal(Down(first.Value), lower[j].Groups[1].Value);
                }
            }
        }
        // Without this count the test could pass while checking nothing.
        Assert.True(twoNoteChords > 0);
    }

    [Fact]
    public void MatrixHoldsEveryPairButTwoUnisons()
    {
        DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
        // Pairs run row by row on the first number with {1,1} absent, so row one holds {1,2} to
        // {1,8} and index 7 is {2,1}.
        Assert.Equal(63, matrix.matrixElements.Count);
        Assert.Equal(new[] { 1, 2 }, matrix.matrixElements[0]);
        Assert.Equal(new[] { 2, 1 }, matrix.matrixElements[7]);
        Assert.Equal(new[] { 8, 8 }, matrix.matrixElements[62]);
        Assert.Equal(13, matrix.possibleChordsNumber[10]);
        Assert.Equal(27, matrix.possibleChordsNumber[24]);

        // Keeps pairs with a span of at most 7, leaving 35. {8,1} sits exactly on that limit and
        // stays; the second call shows a repeat changes nothing.
        matrix.MatrixElementsOnlyInOctave();
        Assert.Equal(35, matrix.matrixElements.Count);
        Assert.All(matrix.matrixElements, chord => Assert.True(Span(chord) <= 7));
        Assert.Contains(matrix.matrixElements, chord => chord[0] == 8 && chord[1] == 1);
        matrix.MatrixElementsOnlyInOctave();
        Assert.Equal(35, matrix.matrixElements.Count);
    }

    [Fact]
    public void ChordsListDrawsInMatrixOrder()
    {
        DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
        matrix.MatrixElementsOnlyInOctave();

        List<int[]> distinct = matrix.ChordsList(27, true);
        // IndexOf on arrays compares references, so each returned chord must be the matrix's own
        // array.
        List<int> indices = distinct.ConvertAll(chord => matrix.matrixElements.IndexOf(chord));
        Assert.Equal(27, indices.Distinct().Count());
        Assert.Equal(indices.OrderBy(i => i), indices);

        // 70 draws exceed the 35 chords, so repeats are needed, yet the indices still never
        // decrease.
        List<int[]> repeated = matrix.ChordsList(70, false);
        indices = repeated.ConvertAll(chord => matrix.matrixElements.IndexOf(chord));
        Assert.Equal(70, indices.Count);
        Assert.Equal(indices.OrderBy(i => i), indices);
    }

    [Fact]
    public void OrdersBySpanKeepingTies()
    {
        DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
        // Spans are 6, 1, 6, 14 and 1.
        List<int[]> chords = new List<int[]> { new[] { 5, 3 }, new[] { 1, 2 }, new[] { 3, 5 }, new[] { 8, 8 }, new[] { 2, 1 } };

        // Ties keep their input order in both directions: {1,2} stays before {2,1} and {5,3}
        // before {3,5}.
        Assert.Equal(new[] { "1,2", "2,1", "5,3", "3,5", "8,8" }, matrix.ChordsList_SmallToBig(chords).Select(c => string.Join(",", c)));
        Assert.Equal(new[] { "8,8", "5,3", "3,5", "1,2", "2,1" }, matrix.ChordsList_BigToSmall(chords).Select(c => string.Join(",", c)));
        // The input list itself is not reordered.
        Assert.Equal("5,3", string.Join(",", chords[0]));
    }

    [Fact]
    public void BuildersStackThreeVoicesByTheChordsIntervals()
    {
        DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
        List<int[]> chords = matrix.ChordsList(20, true);
        // Each builder is paired with a check for the note it keeps fixed at every chord.
        var builders = new (Func<List<int[]>, List<CompleteDegreeSequence>> build, Func<List<CompleteDegreeSequence>, int, bool> held)[]
        {
            (matrix.CompleteDegreeSequenceFromChordsList_Ordered, (v, k) => v[2].content[k].ToInt() == new ExtendedDegree(DegreeName.I, 4).ToInt()),
            (matrix.CompleteDegreeSequenceFromChordsList_Ordered_H, (v, k) => v[0].content[k].ToInt() == new ExtendedDegree(DegreeName.I, 5).ToInt()),
            (matrix.CompleteDegreeSequenceFromChordsList_Random, (v, k) => v[2].content[k].octave == 4),
        };

        foreach (var (build, held) in builders)
        {
            List<CompleteDegreeSequence> voices = build(chords);
            Assert.Equal(3, voices.Count);
            Assert.All(voices, voice => Assert.Equal(chords.Count, voice.content.Count));
            for (int k = 0; k < chords.Count; k++)
            {
                // voices[2] is the lowest, voices[1] the middle and voices[0] the top. For {3,5}
                // the middle voice sits 2 steps over the lowest and the top 4 over the middle.
                Assert.Equal(chords[k][0] - 1, voices[1].content[k].ToInt() - voices[2].content[k].ToInt());
                Assert.Equal(chords[k][1] - 1, voices[0].content[k].ToInt() - voices[1].content[k].ToInt());
                Assert.Equal(4, voices[0].content[k].duration.denominator);
                Assert.True(held(voices, k));
            }
        }
    }
}
