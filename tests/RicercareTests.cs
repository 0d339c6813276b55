using System;
using System.Collections.Generic;
using System.Linq;
using MusicBrain;
using MusicObjects;
using Xunit;

public class RicercareTests
{
    static int Span(int[] chord) => chord[0] - 1 + chord[1] - 1;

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
        Assert.Equal(lilypond.Count(c => c == '{'), lilypond.Count(c => c == '}'));
    }

    [Fact]
    public void MatrixHoldsEveryPairButTwoUnisons()
    {
        DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
        Assert.Equal(63, matrix.matrixElements.Count);
        Assert.Equal(new[] { 1, 2 }, matrix.matrixElements[0]);
        Assert.Equal(new[] { 2, 1 }, matrix.matrixElements[7]);
        Assert.Equal(new[] { 8, 8 }, matrix.matrixElements[62]);
        Assert.Equal(13, matrix.possibleChordsNumber[10]);
        Assert.Equal(27, matrix.possibleChordsNumber[24]);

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
        List<int> indices = distinct.ConvertAll(chord => matrix.matrixElements.IndexOf(chord));
        Assert.Equal(27, indices.Distinct().Count());
        Assert.Equal(indices.OrderBy(i => i), indices);

        List<int[]> repeated = matrix.ChordsList(70, false);
        indices = repeated.ConvertAll(chord => matrix.matrixElements.IndexOf(chord));
        Assert.Equal(70, indices.Count);
        Assert.Equal(indices.OrderBy(i => i), indices);
    }

    [Fact]
    public void OrdersBySpanKeepingTies()
    {
        DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
        List<int[]> chords = new List<int[]> { new[] { 5, 3 }, new[] { 1, 2 }, new[] { 3, 5 }, new[] { 8, 8 }, new[] { 2, 1 } };

        Assert.Equal(new[] { "1,2", "2,1", "5,3", "3,5", "8,8" }, matrix.ChordsList_SmallToBig(chords).Select(c => string.Join(",", c)));
        Assert.Equal(new[] { "8,8", "5,3", "3,5", "1,2", "2,1" }, matrix.ChordsList_BigToSmall(chords).Select(c => string.Join(",", c)));
        Assert.Equal("5,3", string.Join(",", chords[0]));
    }

    [Fact]
    public void BuildersStackThreeVoicesByTheChordsIntervals()
    {
        DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
        List<int[]> chords = matrix.ChordsList(20, true);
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
                Assert.Equal(chords[k][0] - 1, voices[1].content[k].ToInt() - voices[2].content[k].ToInt());
                Assert.Equal(chords[k][1] - 1, voices[0].content[k].ToInt() - voices[1].content[k].ToInt());
                Assert.Equal(4, voices[0].content[k].duration.denominator);
                Assert.True(held(voices, k));
            }
        }
    }
}
