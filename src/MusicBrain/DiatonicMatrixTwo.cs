using System;
using System.Collections.Generic;
using System.Linq;
using MusicObjects;

namespace MusicBrain
{
    /// <summary>
    /// Every three-voice chord as a pair of 1-based diatonic intervals: [0] from the bottom voice up
    /// to the middle voice, [1] from the middle voice up to the top voice.
    /// </summary>
    public class DiatonicMatrixTwo
    {
        public List<int[]> matrixElements = new List<int[]>();

        /// <summary>
        /// How many chords one sequence may hold: index k holds k + 3.
        /// </summary>
        public int[] possibleChordsNumber = new int[25];

        public DiatonicMatrixTwo()
        {
            // Unison to octave for each interval, row by row; two unisons are one note three times.
            for (int first = 1; first <= 8; first++)
            {
                for (int second = 1; second <= 8; second++)
                {
                    if (first != 1 || second != 1)
                        matrixElements.Add(new int[] { first, second });
                }
            }

            for (int k = 0; k < possibleChordsNumber.Length; k++)
            {
                possibleChordsNumber[k] = k + 3;
            }
        }

        /// <summary>
        /// The whole span of a chord in steps, from the bottom voice to the top voice.
        /// </summary>
        static int Span(int[] chord)
        {
            return (chord[0] - 1) + (chord[1] - 1);
        }

        public void MatrixElementsOnlyInOctave()
        {
            matrixElements.RemoveAll(chord => Span(chord) > 7);
        }

        /// <summary>
        /// Draws number elements at random, each at most once when distinct, in matrix order.
        /// </summary>
        public List<int[]> ChordsList(int number, bool distinct)
        {
            List<int> drawn = new List<int>();

            while (drawn.Count < number)
            {
                int index = UnityEngine.Random.Range(0, matrixElements.Count);

                if (!distinct || !drawn.Contains(index))
                    drawn.Add(index);
            }

            drawn.Sort();
            return drawn.ConvertAll(index => matrixElements[index]);
        }

        public List<int[]> ChordsList_SmallToBig(List<int[]> chords)
        {
            return chords.OrderBy(Span).ToList();
        }

        public List<int[]> ChordsList_BigToSmall(List<int[]> chords)
        {
            return chords.OrderByDescending(Span).ToList();
        }

        /// <summary>
        /// Every chord grows up from degree I in octave 4.
        /// </summary>
        public List<CompleteDegreeSequence> CompleteDegreeSequenceFromChordsList_Ordered(List<int[]> chords)
        {
            return CompleteDegreeSequences(chords, chord => new ExtendedDegree(DegreeName.I, 4));
        }

        /// <summary>
        /// Every chord hangs down from degree I in octave 5 in the top voice.
        /// </summary>
        public List<CompleteDegreeSequence> CompleteDegreeSequenceFromChordsList_Ordered_H(List<int[]> chords)
        {
            return CompleteDegreeSequences(chords, chord =>
            {
                int bottom = new ExtendedDegree(DegreeName.I, 5).ToInt() - Span(chord);
                return new ExtendedDegree((DegreeName)(bottom % 7), bottom / 7);
            });
        }

        /// <summary>
        /// Every chord grows up from a degree drawn at random in octave 4.
        /// </summary>
        public List<CompleteDegreeSequence> CompleteDegreeSequenceFromChordsList_Random(List<int[]> chords)
        {
            return CompleteDegreeSequences(chords, chord => new ExtendedDegree((DegreeName)UnityEngine.Random.Range(0, 7), 4));
        }

        /// <summary>
        /// [0] the top voice, [1] the middle, [2] the bottom, one quarter-note degree per chord.
        /// </summary>
        static List<CompleteDegreeSequence> CompleteDegreeSequences(List<int[]> chords, Func<int[], ExtendedDegree> bottomOf)
        {
            List<CompleteDegreeSequence> voices = new List<CompleteDegreeSequence>
            {
                new CompleteDegreeSequence(), new CompleteDegreeSequence(), new CompleteDegreeSequence()
            };

            foreach (int[] chord in chords)
            {
                ExtendedDegree bottom = bottomOf(chord);
                ExtendedDegree middle = bottom.Transposed(new Step(chord[0]));
                ExtendedDegree top = middle.Transposed(new Step(chord[1]));

                voices[0].content.Add(new CompleteDegree(top.degreename, top.octave, new Duration(1, 4)));
                voices[1].content.Add(new CompleteDegree(middle.degreename, middle.octave, new Duration(1, 4)));
                voices[2].content.Add(new CompleteDegree(bottom.degreename, bottom.octave, new Duration(1, 4)));
            }

            return voices;
        }
    }
}
