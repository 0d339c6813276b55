/*
 * Builds one randomly generated two-staff piece as LilyPond source text. The constructor writes a
 * header block, reseeds Unity's random generator and makes a weighted random choice of exactly one
 * of eight generator methods. Each generator fills the shared completeDegreeSequences and
 * completeNoteSequences lists with three-voice material from DiatonicMatrixTwo and realises it in
 * one or more keys. It then moves each chord's voices into a register for the treble staff and
 * then the bass staff, appending LilyPond text for both to lilypond_score. Every generator ends by
 * setting lilypond to lilypond_opening followed by lilypond_score and logging it, so the text is
 * ready once the constructor returns. Octave shifts change the note objects in place, so in most
 * forms the bass pass starts from notes already moved by the treble pass.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using MusicObjects;

namespace MusicBrain
{
    /// <summary>
    /// One instance produces one piece. The constructor runs a single generator, and that generator
    /// is the only writer of the two sequence lists and of lilypond_score, so calling a second
    /// generator on the same instance would append to lists that already hold material.
    /// </summary>
    public class Ricercare
    {
		//THIS IS THE LILYPOND SOURCE
		public string lilypond = null;

        /// <summary>
        /// Holds the \header block, the \paper margins and two title \markup blocks. It is built
        /// once in the constructor and placed in front of every generator's score text.
        /// </summary>
        public string lilypond_opening = null;

		/// <summary>
		/// The constructor sets this to empty. Each generator then replaces it with its own \score
		/// header and grows it with += through the treble pass and the bass pass, ending with the
		/// \layout and \midi blocks.
		/// </summary>
		public string lilypond_score = null;
        
        /// <summary>
        /// Names the eight forms that the constructor chooses between. The choice itself is made by
        /// the numeric switch in the constructor, which calls the methods directly.
        /// </summary>
        public enum formalType
        {
            Fibonacci,
            AlternatingHands,
            AlternatingArpeggi,
            BiTonalScalarDown,
            Chorale,
            Arpeggio,
            Melodia,
            Contrappunto
        }

        /// <summary>
        /// This upper reference pitch sets the treble register. Most generators move a chord by
        /// whole octaves until its top voice lies within about an octave below this pitch.
        /// </summary>
        Pitch higherPitch = new Pitch(PitchName.E, 0, 7);
        /// <summary>
        /// This lower reference pitch sets the bass register. The bass passes lower a chord by
        /// whole octaves whenever its bottom voice sits an octave or more above this pitch.
        /// </summary>
        Pitch lowerPitch = new Pitch(PitchName.B, 0, 2);

        /// <summary>
        /// The outer index is the chord group. Each inner list is read only at indices 0, 1 and 2,
        /// which the generators treat as upper, middle and lower voice. Every inner list must
        /// therefore hold at least three degree sequences.
        /// </summary>
        List<List<CompleteDegreeSequence>> completeDegreeSequences = new List<List<CompleteDegreeSequence>>();
        /// <summary>
        /// This list has the same shape as completeDegreeSequences but holds concrete notes.
        /// content[j] of entries 0, 1 and 2 together form chord j of a group. The note objects are
        /// changed in place by the octave shifts, because the code assigns to .octave through the
        /// list indexer, which C# allows only on reference types.
        /// </summary>
        List<List<CompleteNoteSequence>> completeNoteSequences = new List<List<CompleteNoteSequence>>();

        /// <summary>
        /// Builds the header, seeds the generator and runs one form. The result is available in
        /// lilypond as soon as construction finishes.
        /// </summary>
        public Ricercare()
		{
            // The user name is placed on the third line of the title markup, beside an italic
            // label. MainScript.username must not be null here, because .Length is read directly.
            string client = MainScript.username;
			// Cuts long names so the title line stays short. For example, a 25-character name
			// keeps its first 20 characters, and a name of 20 or fewer is used unchanged.
			if (client.Length > 20) {
                client = client.Substring(0, 20);
			}
			
            //set default header
            lilypond_opening =
			"\\header {" +
            "\n  copyright = \"Generated with Op. 60 v." + UnityEngine.Application.version + " for " + UnityEngine.Application.platform + " on " + System.DateTime.Now.ToString("MM/dd/yyyy") + " at " + System.DateTime.Now.ToString("HH:mm") + ", © D.Vellani 2017/" + System.DateTime.Now.ToString("yyyy") + "\""+
			"\n tagline = \"ISMN 979-0-705088-05-2\"" +
			"\n }" +
			"\n " +
			"\n \\paper {\n  top-margin = 12\n  bottom-margin = 12\n  left-margin = 15\n  right-margin = 15\n}" +
			"\n " +
			"\n \\markup{" +
			"\n \t\\fill-line {" +
			"\n \t\t\\line { Dario Vellani \\italic (composer) }" +
			"\n \t\t\\center-column { \\huge \\smallCaps \"Op. 60\" \\smallCaps \"Ricercare Diatonico\" \\italic \"for harpsichord\" }" +
			"\n \t\t\\line { " + client + " \\italic (ghost) }" +
			"\n \t}" +
			"\n}" +
			"\n \\markup {" +
			"\n	\\fill-line {" +
			"\n 		\\center-column { \" \" \\normal-text \"2017/" + System.DateTime.Now.ToString("yyyy") + "\" }" +
			"\n 	}" +
			"\n}";

			// The score starts empty. Every generator overwrites it with a fresh \score header
			// before appending, so this value only matters if no generator ran.
			lilypond_score = String.Empty;

            // Millisecond lies between 0 and 999, so there are at most 1000 distinct seeds, and
            // two instances created in the same millisecond of different seconds get identical
            // pieces. Every Random.Range and Random.value call below, including the form choice on
            // the next line, draws from this seed.
            UnityEngine.Random.seed = System.DateTime.Now.Millisecond;

            // Integer Random.Range excludes its upper bound, so this yields 0 to 30, which gives
            // 31 equally likely outcomes. The cases give BiTonalScalarDown 1, AlternatingArpeggi
            // 1, AlternatingHands 2, Fibonacci 4, Arpeggio 4, Chorale 6, Melodia 5 and
            // Contrappunto 8 chances out of 31.
            switch (UnityEngine.Random.Range(0, 31))
            {
                case 0:
                    BiTonalScalarDown();
                    break;

                case 1:
                    AlternatingArpeggi();
                    break;

                case 2:
                case 3:
                    AlternatingHands();
                    break;

                case 4:
                case 5:
                case 6:
                case 7:
                    Fibonacci();
                    break;

                case 8:
                case 9:
                case 10:
                case 11:
                    Arpeggio();
                    break;

                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                    Chorale();
                    break;

                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    Melodia();
                    break;

                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                    Contrappunto();
                    break;
			}
        }
        
		/// <summary>
		/// Writes each chord group as a run of block chords, mostly half notes, in both staves.
		/// Part of every group is placed inside a tuplet whose position depends on the group's
		/// length and a coin flip. The treble and bass passes pick their tuplet placements
		/// independently, yet the staves stay aligned because both branches for a given length last
		/// the same number of half notes. Groups may modulate from one key to the next.
		/// </summary>
		private void Fibonacci()
		{
			// pitA and pitB refer to the shared reference pitches. They are only read for MIDI
			// numbers here, never changed.
			Pitch pitA = higherPitch;
			Pitch pitB = lowerPitch;

			// Integer upper bound is exclusive, so there are 5 to 8 chord groups.
			int chords_number = UnityEngine.Random.Range(5, 9);

			DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
			// The matrix is restricted once, before any chord list is drawn from it, and the same
			// matrix is then used for every group.
			matrix.MatrixElementsOnlyInOctave();

			List<int[]> chords = new List<int[]>();

			// Chooses one ordering for all groups. Case 0 sorts every group's chord list small to
			// big, case 1 sorts it big to small, and case 2 alternates between the two from group
			// to group.
			switch (UnityEngine.Random.Range(0, 3))
			{
				case 0:
					for (int i = 0; i < chords_number; i++)
					{
						// The index into possibleChordsNumber ranges from 10 to 16. The chords
						// list is replaced on every pass, and only the degree sequences derived
						// from it are kept.
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 17)], true);
						chords = matrix.ChordsList_SmallToBig(chords);

						// Only the first three sequences of the returned list are read later, as
						// voices 0, 1 and 2. Their content lengths set how many chords the group
						// has.
						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 1:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 17)], true);
						chords = matrix.ChordsList_BigToSmall(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 2:
					// start shifts the alternation parity. With start 1, group 0 gives (0+1)%2 = 1
					// and is sorted small to big, group 1 is sorted big to small, and so on. With
					// start 0 the pattern is reversed.
					int start = UnityEngine.Random.Range(0, 2);

					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 17)], true);

						if ((i + start) % 2 == 0)
							chords = matrix.ChordsList_BigToSmall(chords);
						else
							chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;
			}

			// This is the key of the first group. When the piece does not modulate, it is the key
			// of every group and of the key signature.
			PitchClass pitClass = new PitchClass(true);

            List<PitchClass> pitClasses = new List<PitchClass>();

			// When oneScale is true all groups share one key. Otherwise each later group receives
			// another PitchClass, and the key signature falls back to C major below.
			bool oneScale = UnityEngine.Random.value > 0.5f;

			// The loop runs chords_number + 1 times because group i ends on a chord spelt in
			// pitClasses[i + 1]. For example, 5 groups need 6 entries, and the last entry is used
			// only by the final group's last chord.
			for (int i = 0; i <= chords_number; i++) {

				// Index 0 always reuses the initial pitClass. In the modulating case, every later
				// index creates a new PitchClass and also moves pitClass to it.
				if (i == 0 || oneScale)
					pitClasses.Add(pitClass);
				else {
					pitClass = new PitchClass(true);
					pitClasses.Add(pitClass);
				}
			}

			// Realises every group's three degree sequences as notes in that group's key, using
			// the major mode.
			for (int i = 0; i < chords_number; i++)
			{
				List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

				for (int j = 0; j < 3; j++)
				{
					CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClasses[i]);
					
					// When modulating, the group's last chord is respelt from its degrees in the
					// next group's key. Each group therefore ends in the key the following group
					// starts in.
					if (!oneScale)
					{
						// The last note is removed and a newly converted one appended, so every
						// voice keeps the same length as its degree sequence and the three voices
						// stay chord-aligned.
						tempcNoteSeq.content.RemoveAt(tempcNoteSeq.content.Count - 1);
						CompleteNote lastNote = completeDegreeSequences[i][j].content[completeDegreeSequences[i][j].content.Count - 1].ToCompleteNote(Heptatonic.Mode.Major, pitClasses[i + 1]);
						tempcNoteSeq.content.Add(lastNote);
					}
					cnsListA.Add(tempcNoteSeq);
				}

				completeNoteSequences.Add(cnsListA);
			}

			// The VeryFast default is always replaced, because the switch covers all five
			// outcomes: VerySlow with probability 3/5, Slow 1/5 and Moderato 1/5.
			Tempo tempo = new Tempo(TempoSpeed.VeryFast);

			switch (UnityEngine.Random.Range(0, 5))
			{
				case 0:
				case 1:
				case 2:
					tempo = new Tempo(TempoSpeed.VerySlow);
					break;

				case 3:
					tempo = new Tempo(TempoSpeed.Slow);
					break;

				case 4:
					tempo = new Tempo(TempoSpeed.Moderato);
					break;
			}

			// After the key loop, pitClass holds the last key created. The octave number does not
			// matter, since only ToLilyPondString is used, for the \key line.
			var pitch0up = new Pitch(pitClass.pitchname, pitClass.alteration, 5);

			// A modulating piece is notated with a C major signature. The dodecaphonic-first
			// accidental style set below then prints the accidentals that the changing keys need.
			if (!oneScale) {
				pitch0up = new Pitch(PitchName.C, 0, 5);
			}

			// The tempo refers to a half-note beat. The 1/4 time signature has its stencil
			// removed, and defaultBarType is empty, so the half-note chords run without visible
			// time signature or bar lines. Beam.breakable lets beams continue across line breaks.
			lilypond_score =
				"\\score {" +
				"\n" +
				"\n\\new GrandStaff { <<" +
				"\n\t" +
				"\n\t\\new Staff = \"up\" {" +
				"\n\t\t" +
				"\n\t\t\\set Staff.midiInstrument = #\"harpsichord\"" +
			"\n\t\t\\tempo \"" + tempo.marking + "\" 2 = " + tempo.bpm.ToString() +
				"\n\t\t \\omit BarNumber" +
				"\n\t\t\\set Timing.defaultBarType = \"\"" +
				"\n\t\t\\clef violin" +
				"\n\t\t\\time 1/4" +
				"\n\t\t\\override Staff.TimeSignature #'stencil = ##f " +
				"\n\t\t\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n\t \\override Beam.breakable = ##t" +
				"\n\t\\accidentalStyle dodecaphonic-first" +
			"\n\t";

			// changeBeaming decides, per group, whether the tuplet sits late in the group (true)
			// or near its start (false).
			bool changeBeaming = true;

            for (int i = 0; i < chords_number; i++)
            {
					// This is drawn again for every group, and drawn separately in the bass pass
					// at the same group. The two staves can therefore place their tuplets
					// differently for the same group.
					changeBeaming = UnityEngine.Random.value > 0.5f;

				// Walks the group's chords by position, using the length of voice 0, which the
				// realisation loop keeps equal to the lengths of voices 1 and 2.
				for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
				{
					//	up
					if (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() >= 12) {
						// The top voice lies at least an octave below pitA, so all three voices
						// are raised by the same number of octaves (distance / 12, rounded down).
						// For example, a distance of 27 semitones gives a shift of 2 and leaves
						// the top voice 3 semitones below pitA, counting 12 semitones per octave.
						// The chord's spacing is unchanged.
						int shift = (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber()) / 12;
						completeNoteSequences[i][0].content[j].octave += shift;
						completeNoteSequences[i][1].content[j].octave += shift;
						completeNoteSequences[i][2].content[j].octave += shift;
					}
					else if (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() < 0){
						// The top voice lies above pitA, so it is lowered by distance / 12 + 1
						// octaves. For example, 5 semitones above gives a shift of 1, so the voice
						// ends 7 below. Together with the raising branch, this places the top
						// voice between 0 and 12 semitones below pitA.
						int shift = (completeNoteSequences[i][0].content[j].ToMidiNoteNumber() - pitA.ToMidiNoteNumber()) / 12 + 1;
						completeNoteSequences[i][0].content[j].octave -= shift;
						completeNoteSequences[i][1].content[j].octave -= shift;
						completeNoteSequences[i][2].content[j].octave -= shift;
					}

					// Each group length from 13 to 24 has its own layout of plain notes and
					// tuplets. Any other length matches no case, and for those chords only the
					// fermata and newline below are written.
					switch (completeNoteSequences[i][0].content.Count) {
					// Thirteen chords. With changeBeaming, positions 0 to 7 are plain half notes
					// and a 5/8 tuplet stretches the five halves at positions 8 to 12 to eight.
					// Without it, the tuplet covers 0 to 4 and positions 5 to 12 are plain. Either
					// way the last chord is written once more as a plain half, for 8 + 8 + 1 = 17
					// halves.
					case 13:
						if (changeBeaming) {
							if (j == 8) {
								// The override prints the tuplet number as a ratio such as 5:8
								// instead of a single number.
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							// At position 12 the tuplet closes and the final chord is repeated
							// after it, so this branch ends on a plain half like the other branch.
							if (j == 12) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 0) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							// The early tuplet has five members, positions 0 to 4, so it closes
							// after position 4.
							if (j == 4) {
								lilypond_score += "} ";
							}

							if (j == 12) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}

						break;

					// Fourteen chords, with no repeated final chord. With changeBeaming: 8 plain,
					// a tuplet at positions 8 to 12 lasting 8, then 1 plain, for 17 halves.
					// Without it: a tuplet at 0 to 4 lasting 8, then 9 plain, also 17.
					case 14:
						if (changeBeaming) {
							if (j == 8) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 12) {
								lilypond_score += "} ";
							}
						} else {
							if (j == 0) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 4) {
								lilypond_score += "} ";
							}
						}
						break;

					// Fifteen chords. With changeBeaming: 9 plain, a tuplet at positions 9 to 13
					// lasting 8, then 1 plain, for 18 halves. Without it: 1 plain, a tuplet at 1
					// to 5 lasting 8, then 9 plain, also 18.
					case 15:
						if (changeBeaming) {
							if (j == 9) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 13) {
								lilypond_score += "} ";
							}
						} else {
							if (j == 1) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 5) {
								lilypond_score += "} ";
							}
						}
						break;

					// Sixteen chords, written as quarters. An 8/10 tuplet stretches eight quarters
					// to ten. With changeBeaming: 8 quarters, a tuplet at positions 8 to 15, then
					// the last chord repeated as a half, for 4 + 5 + 1 = 10 halves. Without it: a
					// tuplet at 0 to 7, 8 plain quarters, then the repeat, also 10.
					case 16:
						if (changeBeaming) {
							if (j == 8) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 15) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 0) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 7) {
								lilypond_score += "} ";
							}

							if (j == 15) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					// Seventeen chords in quarters. With changeBeaming: 9 quarters, a tuplet at
					// positions 9 to 16, then the last chord repeated as a half, for 4.5 + 5 + 1 =
					// 10.5 halves. Without it: 1 quarter, a tuplet at 1 to 8, 8 quarters, then the
					// repeat, also 10.5.
					case 17:
						if (changeBeaming) {
							if (j == 9) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 16) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 1) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 8) {
								lilypond_score += "} ";
							}

							if (j == 16) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					// Eighteen chords in quarters. With changeBeaming: 9 quarters, a tuplet at
					// positions 9 to 16, then position 17 as a quarter plus a half repeat, for 4.5
					// + 5 + 1.5 = 11 halves. Without it: 1 quarter, a tuplet at 1 to 8, 9
					// quarters, then the half repeat, also 11.
					case 18:
						if (changeBeaming) {
							if (j == 9) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 16) {
								lilypond_score += "} ";
							}

							if (j == 17) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 1) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 8) {
								lilypond_score += "} ";
							}

							if (j == 17) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					// Nineteen chords. With changeBeaming there are two 5/8 tuplets, at positions
					// 0 to 4 and 13 to 17, with eight plain halves between them and one after, for
					// 8 + 8 + 8 + 1 halves.
					case 19:
						if (changeBeaming) {
							if (j == 0 || j == 13) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 4 || j == 17) {
								lilypond_score += "} ";
							}
						} else {
							// Without changeBeaming, the 19-note layout has two 8/10 tuplets of
							// eight halves (positions 0–7 and 10–17). Positions 8 and 9 sit
							// between them as whole notes, so both branches last 25 halves.
							if (j == 0 || j == 10) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							if (j != 8 && j != 9) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							} else {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">1 ";
							}

							if (j == 7 || j == 17) {
								lilypond_score += "} ";
							}
						}
						break;

					// Twenty chords. With changeBeaming: 1 plain, a 5/8 tuplet at positions 1 to
					// 5, 8 plain, another 5/8 tuplet at 14 to 18, then 1 plain, for 26 halves.
					// Without it, halves at 0 and 19, whole notes at 1 to 4 and 15 to 18, and a
					// 10/16 tuplet of ten quarters at 5 to 14 lasting sixteen quarters: 1 + 8 + 8
					// + 8 + 1 = 26.
					case 20:
						if (changeBeaming) {
							if (j == 1 || j == 14) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 5 || j == 18) {
								lilypond_score += "} ";
							}
						} else {
							// The tuplet opens before chord 5 is written, because this test comes
							// before the chord text. Chords 5 to 14 are therefore inside it.
							if (j == 5) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 10/16 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">";
							
							// The duration suffix depends on position: halves at both ends, whole
							// notes on the two flanks, and quarters inside the tuplet.
							if (j == 0 || j == 19) {
								lilypond_score += "2 ";
							} else if ((j > 0 && j < 5) || (j > 14 && j < 19)) {
								lilypond_score += "1 ";
							} else {
								lilypond_score += "4 ";
							}

							if (j == 14) {
								lilypond_score += "} ";
							}
						}
						break;

					// Twenty-one chords. An 8/13 tuplet stretches eight halves to thirteen. With
					// changeBeaming: 13 plain, a tuplet at positions 13 to 20, then the last chord
					// repeated, for 27 halves. Without it: a tuplet at 0 to 7, 13 plain, then the
					// repeat, also 27.
					case 21:
						if (changeBeaming) {
							if (j == 13) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 20) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 0) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							
							if (j == 7) {
								lilypond_score += "} ";
							}

							if (j == 20) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					// Twenty-two chords. With changeBeaming: 14 plain, a tuplet at positions 14 to
					// 21, then the repeat, for 28 halves. Without it: 1 plain, a tuplet at 1 to 8,
					// 13 plain, then the repeat, also 28.
					case 22:
						if (changeBeaming) {
							if (j == 14) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 21) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 1) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 8) {
								lilypond_score += "} ";
							}

							if (j == 21) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					// Twenty-three chords. With changeBeaming: 15 plain, a tuplet at positions 15
					// to 22, then the repeat, for 29 halves. Without it: 2 plain, a tuplet at 2 to
					// 9, 13 plain, then the repeat, also 29.
					case 23:
						if (changeBeaming) {
							if (j == 15) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 22) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 2) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							
							if (j == 9) {
								lilypond_score += "} ";
							}

							if (j == 22) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					// Twenty-four chords. With changeBeaming: 15 plain, a tuplet at positions 15
					// to 22, position 23 plain, then its repeat, for 30 halves. Without it: 2
					// plain, a tuplet at 2 to 9, 14 plain, then the repeat, also 30.
					case 24:
						if (changeBeaming) {
							if (j == 15) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 22) {
								lilypond_score += "} ";
							}

							if (j == 23) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 2) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 9) {
								lilypond_score += "} ";
							}

							if (j == 23) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;
					}

					// The fermata follows the last chord of every group, not only the last chord
					// of the piece, so each group ends on a held chord.
					if (j == completeNoteSequences[i][0].content.Count - 1) {
						lilypond_score += "\\fermata\n";
					}

					lilypond_score += "\n";
                }
            }

			// Ends the treble music with a final bar line and opens the bass staff. The bass gets
			// the same key but no tempo or \time of its own.
			lilypond_score += 
				"\n\\bar \"|.\"}" +
				"\n" +
				"\n\\new Staff = \"down\" {" +
				"\n" +
				"\n	\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n	\\clef bass" +
				"\n\t\\override Staff.TimeSignature #'stencil = ##f " +
				"\n\t\t\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n	\\accidentalStyle dodecaphonic-first" +
			"\n	";

			// The bass pass writes the same chords again, with the same group lengths and a fresh
			// changeBeaming per group. Because both branches of every case have equal totals, the
			// two staves reach the end of each group together.
			for (int i = 0; i < chords_number; i++)
			{
				changeBeaming = UnityEngine.Random.value > 0.5f;

				for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
				{
					// Works on notes already moved by the treble pass. When the bottom voice lies
					// an octave or more above pitB, all three voices are lowered by distance / 12
					// octaves. For example, 19 semitones above gives a shift of 1, leaving the
					// bottom voice 7 above pitB. Chords already below that octave stay where they
					// are.
					if (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber() >= 12) {
						int shift = (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber()) / 12;
						completeNoteSequences[i][0].content[j].octave -= shift;
						completeNoteSequences[i][1].content[j].octave -= shift;
						completeNoteSequences[i][2].content[j].octave -= shift;
					}

					// This switch mirrors the treble switch case for case, so each length yields
					// the same durations in both staves, up to the independently chosen tuplet
					// placement.
					switch (completeNoteSequences[i][0].content.Count) {
					case 13:
						if (changeBeaming) {
							if (j == 8) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 12) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 0) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 4) {
								lilypond_score += "} ";
							}

							if (j == 12) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}

						break;

					case 14:
						if (changeBeaming) {
							if (j == 8) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 12) {
								lilypond_score += "} ";
							}
						} else {
							if (j == 0) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 4) {
								lilypond_score += "} ";
							}
						}
						break;

					case 15:
						if (changeBeaming) {
							if (j == 9) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 13) {
								lilypond_score += "} ";
							}
						} else {
							if (j == 1) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 5) {
								lilypond_score += "} ";
							}
						}
						break;

					case 16:
						if (changeBeaming) {
							if (j == 8) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 15) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 0) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 7) {
								lilypond_score += "} ";
							}

							if (j == 15) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					case 17:
						if (changeBeaming) {
							if (j == 9) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 16) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 1) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 8) {
								lilypond_score += "} ";
							}

							if (j == 16) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					case 18:
						if (changeBeaming) {
							if (j == 9) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 16) {
								lilypond_score += "} ";
							}

							if (j == 17) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 1) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">4 ";

							if (j == 8) {
								lilypond_score += "} ";
							}

							if (j == 17) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					// The same two nineteen-chord layouts as in the treble; either one lasts 25
					// halves.
					case 19:
						if (changeBeaming) {
							if (j == 0 || j == 13) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 4 || j == 17) {
								lilypond_score += "} ";
							}
						} else {
							if (j == 0 || j == 10) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/10 { ";
							}

							if (j != 8 && j != 9) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							} else {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">1 ";
							}

							if (j == 7 || j == 17) {
								lilypond_score += "} ";
							}
						}
						break;

					// The same twenty-chord layouts as in the treble; either one lasts 26 halves.
					case 20:
						if (changeBeaming) {
							if (j == 1 || j == 14) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 5/8 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 5 || j == 18) {
								lilypond_score += "} ";
							}
						} else {
							if (j == 5) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 10/16 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">";

							if (j == 0 || j == 19) {
								lilypond_score += "2 ";
							} else if ((j > 0 && j < 5) || (j > 14 && j < 19)) {
								lilypond_score += "1 ";
							} else {
								lilypond_score += "4 ";
							}

							if (j == 14) {
								lilypond_score += "} ";
							}
						}
						break;

					case 21:
						if (changeBeaming) {
							if (j == 13) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 20) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 0) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 7) {
								lilypond_score += "} ";
							}

							if (j == 20) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					case 22:
						if (changeBeaming) {
							if (j == 14) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 21) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 1) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 8) {
								lilypond_score += "} ";
							}

							if (j == 21) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					case 23:
						if (changeBeaming) {
							if (j == 15) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 22) {
								lilypond_score += 
									"} <" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 2) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 9) {
								lilypond_score += "} ";
							}

							if (j == 22) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;

					case 24:
						if (changeBeaming) {
							if (j == 15) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 22) {
								lilypond_score += "} ";
							}

							if (j == 23) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						} else {
							if (j == 2) {
								lilypond_score += "\\override TupletNumber.text = #tuplet-number::calc-fraction-text\n" +
									"\\tuplet 8/13 { ";
							}

							lilypond_score += 
								"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
								" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";

							if (j == 9) {
								lilypond_score += "} ";
							}

							if (j == 23) {
								lilypond_score += 
									"<" + completeNoteSequences [i] [0].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [1].content [j].ToLilyPondString() +
									" " + completeNoteSequences [i] [2].content [j].ToLilyPondString() + ">2 ";
							}
						}
						break;
					}

					// As in the treble, every group, not just the last, closes on a fermata chord.
					if (j == completeNoteSequences[i][0].content.Count - 1) {
						lilypond_score += "\\fermata\n";
					}

					lilypond_score += "\n";
				}
			}
			
			// Closes the bass staff and the GrandStaff. The layout hides bar numbers, and the
			// \midi block makes LilyPond also write a MIDI file.
			lilypond_score +=
				"\n}" +
			"\n" +
			"\n>> }" +
			"\n" +
			"\n\\layout {\\context {" +
			"\n \\Score" +
			"\n \\omit BarNumber}}" +
			"\n\\midi { } }";

			// The header is placed in front of the score only now, after both staves are complete.
			lilypond = lilypond_opening + lilypond_score;

			Debug.Log (lilypond);
		}

        /// <summary>
        /// Writes every chord as a single beamed eighth-note chord. The chords jump between the
        /// treble and bass staff in alternation through \change Staff commands inside the treble
        /// staff's music, while the bass staff holds only spacer rests of matching length. Each
        /// group ends on a quarter chord with a fermata.
        /// </summary>
        void AlternatingHands()
        {
			// Integer upper bound is exclusive, so there are 5 to 9 chord groups.
			int chords_number = UnityEngine.Random.Range(5, 10);

            DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
            matrix.MatrixElementsOnlyInOctave();

            List<int[]> chords = new List<int[]>();

			// Four orderings: case 0 keeps the list's order and uses the _Random variant, while
			// cases 1 to 3 sort small to big, big to small, or alternate, and use _Ordered. None
			// of them uses the _Ordered_H variant.
			switch (UnityEngine.Random.Range(0, 4))
			{
				case 0:
					for (int i = 0; i < chords_number; i++)
					{
						// The index into possibleChordsNumber ranges from 13 to 23, a higher band
						// than the 10 to 16 used by Fibonacci.
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Random(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 1:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 2:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						chords = matrix.ChordsList_BigToSmall(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 3:
					int start = UnityEngine.Random.Range(0, 2);

					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);

						if ((i + start) % 2 == 0)
							chords = matrix.ChordsList_BigToSmall(chords);
						else
							chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;
			}


			// A single key is used for every group, so there is no respelling of last chords here.
			PitchClass pitClass = new PitchClass(true);

			for (int i = 0; i < chords_number; i++)
			{
				List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

				for (int j = 0; j < 3; j++)
				{
					// Every group is realised in the same key and major mode; pitClass is never
					// replaced in this method.
					CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClass);
					cnsListA.Add(tempcNoteSeq);
				}

				completeNoteSequences.Add(cnsListA);
			}

			// The default is always replaced: Moderato with probability 4/6, Slow 1/6 and VerySlow
			// 1/6.
			Tempo tempo = new Tempo(TempoSpeed.VeryFast);

			switch (UnityEngine.Random.Range(0, 6))
			{
				case 0:
				case 1:
				case 2:
				case 3:
					tempo = new Tempo(TempoSpeed.Moderato);
					break;

				case 4:
					tempo = new Tempo(TempoSpeed.Slow);
					break;

				case 5:
					tempo = new Tempo(TempoSpeed.VerySlow);
					break;
			}

			var pitch0up = new Pitch(pitClass.pitchname, pitClass.alteration, 5);

			// The beat here is a quarter, not a half. The 1/8 time signature is hidden and bar
			// lines are suppressed. No accidental style is set, so accidentals follow the key
			// signature.
			lilypond_score =
				"\\score {" +
				"\n" +
				"\n\\new GrandStaff { <<" +
				"\n\t" +
				"\n\t\\new Staff = \"up\" {" +
				"\n\t\t" +
				"\n\t\t\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n\t\t\\tempo \"" + tempo.marking + "\" 4 = " + tempo.bpm.ToString() +
				"\n\t\t \\omit BarNumber" +
				"\n\t\t\\set Timing.defaultBarType = \"\"" +
				"\n\t\t\\clef violin" +
				"\n\t\t\\time 1/8" +
				"\n\t\t\\override Staff.TimeSignature #'stencil = ##f " +
				"\n\t\t\\key " + pitch0up.ToLilyPondString() + " \\major";

            // Every chord is written into the treble staff's music. Its destination staff is
            // chosen by the \change Staff line before it.
            for (int i = 0; i < chords_number; i++)
            {
                // start sets which staff each group opens on. With start 0, positions 0, 2, 4 go
                // up and 1, 3, 5 go down; start 1 reverses this.
                int start = UnityEngine.Random.Range(0, 2);

                for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
                {
                    // Before the group's last chord the meter becomes 1/4, so the final quarter
                    // chord fills its bar.
                    if (j == completeNoteSequences[i][0].content.Count - 1)
                    {
                        lilypond_score += "\\time 1/4\n\t";
                    }

                    if ((j + start) % 2 == 0)
                    {
						// Chords sent up are only raised, never lowered: a top voice an octave or
						// more below higherPitch moves up by distance / 12 octaves. A top voice
						// already within an octave, or above it, stays.
						if (higherPitch.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() >= 12) {
							int shift = (higherPitch.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber()) / 12;
							completeNoteSequences[i][0].content[j].octave += shift;
							completeNoteSequences[i][1].content[j].octave += shift;
							completeNoteSequences[i][2].content[j].octave += shift;
						}

                        lilypond_score += "\\change Staff = \"up\"\n ";
                    }
                    else
                    {
						// Chords sent down are only lowered: a bottom voice an octave or more
						// above lowerPitch moves down by distance / 12 octaves.
						if (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - lowerPitch.ToMidiNoteNumber() >= 12) {
							int shift = (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - lowerPitch.ToMidiNoteNumber()) / 12;
							completeNoteSequences[i][0].content[j].octave -= shift;
							completeNoteSequences[i][1].content[j].octave -= shift;
							completeNoteSequences[i][2].content[j].octave -= shift;
						}

                        lilypond_score += "\\change Staff = \"down\"\n ";
                    }

					lilypond_score +=  
						"<" + completeNoteSequences[i][0].content[j].ToLilyPondString() +
						" " + completeNoteSequences[i][1].content[j].ToLilyPondString() +
						" " + completeNoteSequences[i][2].content[j].ToLilyPondString() + ">";

                    // Only the group's first chord carries an explicit 8. Later chords omit the
                    // duration and, by LilyPond's rule, repeat the previous one, until the final
                    // chord adds 4.
                    if (j == 0)
                    {
                        lilypond_score += "8";
                    }

                    // Beam brackets use the non-short-circuit & and |, where & binds tighter, so
                    // the else-if reads (odd & not last & not (even length & third-from-last)) |
                    // second-from-last. With 6 chords: [ at 0, ] at 1, [ at 2, nothing at 3, ] at
                    // 4, then a quarter. With 7: pairs at 0–1, 2–3, 4–5, then a quarter. So no
                    // beam is left open before the final quarter.
                    if (j % 2 == 0 & !(j == completeNoteSequences[i][0].content.Count - 1) &
                        !(j == completeNoteSequences[i][0].content.Count - 2))
                    {
                        lilypond_score += "[";
                    }
                    else if (j % 2 == 1 & !(j == completeNoteSequences[i][0].content.Count - 1) &
                        !(completeNoteSequences[i][0].content.Count % 2 == 0 & j == completeNoteSequences[i][0].content.Count - 3) |
                        j == completeNoteSequences[i][0].content.Count - 2)
                    {
                        lilypond_score += "]";
                    }

                    if (j == completeNoteSequences[i][0].content.Count - 1)
                    {
                        // The final chord becomes a quarter with a fermata, followed by an s16
                        // spacer, and the meter returns to 1/8 for the next group.
                        lilypond_score += "4\\fermata\ns16\n\\time 1/8\n\t";
                    }

                    lilypond_score += "\n";
                }
            }

            // For each group the bass spacers are s16, then one s8 for every chord but the last,
            // then s4. That equals the treble group: count - 1 eighths, a quarter and a sixteenth.
            // For example, 6 chords give 5/8 + 1/4 + 1/16.
            string rests = String.Empty;

            for (int i = 0; i < chords_number; i++)
            {
                rests += "s16";

                for (int j = 0; j < completeNoteSequences[i][0].content.Count - 1; j++)
                {
                    rests += "s8 ";
                }

                rests += "s4 ";
            }

            // Keeping the bass staff filled with spacers for the whole length means the staff
            // exists wherever the treble's \change Staff = "down" points to it.
            lilypond_score +=
				"\\bar \"|.\" }" +
                "\n     " +
                "\n     \\new Staff = \"down\" {" +
                "\n" +
                "\n	\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n	\\clef bass" +
				"\n	\\override Staff.TimeSignature #'stencil = ##f " +
				"\n		\\key " + pitch0up.ToLilyPondString() + " \\major " +
				"\n	" + 
				rests +
                "\n     " +
                "\n     }" +
                "\n     " +
                "\n>> }" +
                "\n" +
                "\n\\layout { \\context {" +
                "\n    \\Score" +
                "\n    \\omit BarNumber}}" +
                "\n\\midi { } }";

            // As in the other forms, the header is prepended only after both staves are finished.
            lilypond = lilypond_opening + lilypond_score;

			Debug.Log (lilypond);
		}

        /// <summary>
        /// Writes each chord as three beamed eighths, broken upwards or downwards according to
        /// voice order, with the chords alternating between the staves by \change Staff. The bass
        /// staff again holds only spacers. The tempo choice also decides whether the matrix is
        /// restricted, and slow tempos may add an expression word to the tempo text.
        /// </summary>
        void AlternatingArpeggi()
        {
			// Integer upper bound is exclusive, so there are 5 to 9 chord groups.
			int chords_number = UnityEngine.Random.Range(5, 10);

			DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();

			Tempo tempo = new Tempo(TempoSpeed.VeryFast);

			// Only the Fast (2/6) and VeryFast (1/6) branches call MatrixElementsOnlyInOctave.
			// Under Moderato (1/6) and Slow (2/6) the chord lists come from the matrix as
			// constructed.
			switch (UnityEngine.Random.Range(0, 6))
			{
				case 0:
				case 1:
					tempo = new Tempo(TempoSpeed.Fast);
					matrix.MatrixElementsOnlyInOctave();
					break;

				case 2:
					tempo = new Tempo(TempoSpeed.VeryFast);
					matrix.MatrixElementsOnlyInOctave();
					break;

				case 3:
					tempo = new Tempo(TempoSpeed.Moderato);
					break;

				case 4:
				case 5:
					tempo = new Tempo(TempoSpeed.Slow);
					break;
			}

			List<int[]> chords = new List<int[]>();

			// The same four orderings as AlternatingHands, using _Random or _Ordered and the 13 to
			// 23 index band.
			switch (UnityEngine.Random.Range(0, 4))
			{
				case 0:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Random(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 1:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 2:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						chords = matrix.ChordsList_BigToSmall(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 3:
					int start = UnityEngine.Random.Range(0, 2);

					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);

						if ((i + start) % 2 == 0)
							chords = matrix.ChordsList_BigToSmall(chords);
						else
							chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;
			}


			PitchClass pitClass = new PitchClass(true);

			List<PitchClass> pitClasses = new List<PitchClass>();

			// The same modulation scheme as Fibonacci: one key throughout, or a new key per group
			// with each group's last chord spelt in the next group's key.
			bool oneScale = UnityEngine.Random.value > 0.5f;

			for (int i = 0; i <= chords_number; i++) {

				if (i == 0 || oneScale)
					pitClasses.Add(pitClass);
				else {
					pitClass = new PitchClass(true);
					pitClasses.Add(pitClass);
				}
			}

			for (int i = 0; i < chords_number; i++)
			{
				List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

				for (int j = 0; j < 3; j++)
				{
					CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClasses[i]);

					if (!oneScale)
					{
						tempcNoteSeq.content.RemoveAt(tempcNoteSeq.content.Count - 1);
						CompleteNote lastNote = completeDegreeSequences[i][j].content[completeDegreeSequences[i][j].content.Count - 1].ToCompleteNote(Heptatonic.Mode.Major, pitClasses[i + 1]);
						tempcNoteSeq.content.Add(lastNote);
					}
					cnsListA.Add(tempcNoteSeq);
				}

				completeNoteSequences.Add(cnsListA);
			}

			// The expression stays empty unless the tempo is under 61 beats per minute.
			string expression = String.Empty;

			if (tempo.bpm < 61) {
				// Each entry starts with a comma and a space because it is appended directly after
				// the tempo marking. ", come pioggia" appears twice, so it is picked with
				// probability 2/10 while each other entry has 1/10.
				List<string> words = new List<string>() { ", come pioggia", ", come pioggia", ", quasi delle stalattiti sonore", ", pungente", ", come rugiada", ", pointillista", ", decostruito", ", appuntito", ", legatissimo", ", staccatissimo" };

				expression = words[UnityEngine.Random.Range(0, words.Count)];
			}

			// No \key and no accidental style are written here, so the notes are read against
			// LilyPond's default C major signature.
			lilypond_score =
				"\\score {" +
				"\n" +
				"\n\\new GrandStaff { <<" +
				"\n\t" +
				"\n\t\\new Staff = \"up\" {" +
				"\n\t\t" +
				"\n\t\t\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n\t\t\\tempo \"" + tempo.marking + expression + "\" 4 = " + tempo.bpm.ToString() +
				"\n\t\t \\omit BarNumber" +
				"\n\t\t\\set Timing.defaultBarType = \"\"" +
				"\n\t\t\\clef violin" +
				"\n\t\t\\time 1/8" +
				"\n\t\t\\override Staff.TimeSignature #'stencil = ##f " +
				"\n\t\t";

			for (int i = 0; i < chords_number; i++)
            {
                // As in AlternatingHands, start decides whether the group's first chord goes to
                // the upper or the lower staff.
                int start = UnityEngine.Random.Range(0, 2);

                for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
                {
                    if (j == completeNoteSequences[i][0].content.Count - 1)
                    {
                        lilypond_score += "\\time 1/8\n\t";
                    }

                    if ((j + start) % 2 == 0)
                    {
						// Chords bound for the treble are only raised, by distance / 12 octaves,
						// when the top voice is an octave or more below higherPitch.
						if (higherPitch.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() >= 12) {
							int shift = (higherPitch.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber()) / 12;
							completeNoteSequences[i][0].content[j].octave += shift;
							completeNoteSequences[i][1].content[j].octave += shift;
							completeNoteSequences[i][2].content[j].octave += shift;
						}

						lilypond_score += "\\change Staff = \"up\"\n";
                    }
                    else
                    {
						// Chords bound for the bass are only lowered, by distance / 12 octaves,
						// when the bottom voice is an octave or more above lowerPitch.
						if (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - lowerPitch.ToMidiNoteNumber() >= 12) {
							int shift = (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - lowerPitch.ToMidiNoteNumber()) / 12;
							completeNoteSequences[i][0].content[j].octave -= shift;
							completeNoteSequences[i][1].content[j].octave -= shift;
							completeNoteSequences[i][2].content[j].octave -= shift;
						}

						lilypond_score += "\\change Staff = \"down\"\n";
                    }

                    // The chord is broken into voice 0 with an eighth and an opening beam, then
                    // voices 1 and 2, which inherit the eighth. The arpeggio's direction follows
                    // the voice order, not pitch.
                    lilypond_score += " " + completeNoteSequences[i][0].content[j].ToLilyPondString() + 
						"8["+completeNoteSequences[i][1].content[j].ToLilyPondString() +
						" " +
						completeNoteSequences[i][2].content[j].ToLilyPondString();

					// A closing bracket is added only after odd positions.
					if (j % 2 == 1)
					{
						lilypond_score += "]";
					}

					if (j == completeNoteSequences[i][0].content.Count - 1)
					{
						// The group ends with a fermata, an s8 spacer and the 1/8 meter again.
						lilypond_score += "]\\fermata\ns8\n\\time 1/8\n\t";
					}

					lilypond_score += "\n";
                }
            }

            // For each group the bass gets s8, then 3 × count − 1 more s8, then one more s8, which
            // is 3 × count + 1 eighths. That equals the treble's three eighths per chord plus the
            // trailing s8. For example, 14 chords give 43 eighths.
            string rests = String.Empty;

            for (int i = 0; i < chords_number; i++)
            {
                rests += "s8";

                for (int j = 0; j < completeNoteSequences[i][0].content.Count * 3 - 1; j++)
                {
                    rests += "s8 ";
                }

                rests += "s8 ";
            }

            // The bass staff has no key or accidental style of its own; it only provides the
            // spacer timeline for the \change Staff target.
            lilypond_score +=
				"\\bar \"|.\" }" +
                "\n     " +
                "\n     \\new Staff = \"down\" {" +
                "\n" +
                "\n	\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n	\\clef bass" +
				"\n	\\override Staff.TimeSignature #'stencil = ##f " +
				"\n	" + 
				rests + 
				"\n     " +
                "\n     }" +
                "\n     " +
                "\n>> }" +
                "\n" +
                "\n\\layout { \\context {" +
                "\n    \\Score" +
                "\n    \\omit BarNumber}}" +
                "\n\\midi { } }";

            lilypond = lilypond_opening + lilypond_score;

			Debug.Log (lilypond);
		}

        /// <summary>
        /// Turns each chord into a scale figure. The treble walks down from the upper voice to the
        /// middle voice, turns up one step and back, then continues down to the lower voice. The
        /// bass mirrors this upwards, taking each group's chords in reverse order. Half the time
        /// the bass is respelt in a second key with its own key signature. A figure is tied to the
        /// previous one when it starts on the note where the previous one ended.
        /// </summary>
        private void BiTonalScalarDown()
        {
			// doppia adds extra duration tokens at the turn and after each note of the second run
			// in both staves.
			bool doppia = UnityEngine.Random.value > 0.5f;

			// These defaults are replaced at once by the two switches below, which cover all their
			// outcomes.
			Pitch pitA = higherPitch;
            Pitch pitB = lowerPitch;

			// The treble ceiling is drawn from E7, D7, C7 and B6, each with probability 1/4.
			switch (UnityEngine.Random.Range (0, 4)) {
			case 0:
				pitA = new Pitch (PitchName.E, 0, 7);
				break;
			case 1:
				pitA = new Pitch (PitchName.D, 0, 7);
				break;
			case 2:
				pitA = new Pitch (PitchName.C, 0, 7);
				break;
			case 3: 
				pitA = new Pitch (PitchName.B, 0, 6);
				break;
			}

			// The bass floor is drawn from B2, C3, D3 and E3, each with probability 1/4.
			switch (UnityEngine.Random.Range (0, 4)) {
			case 0:
				pitB = new Pitch (PitchName.B, 0, 2);
				break;
			case 1:
				pitB = new Pitch (PitchName.C, 0, 3);
				break;
			case 2:
				pitB = new Pitch (PitchName.D, 0, 3);
				break;
			case 3: 
				pitB = new Pitch (PitchName.E, 0, 3);
				break;
			}

			// Integer upper bound is exclusive, so there are 3 or 4 groups, with chord lists drawn
			// from indices 10 to 19 below.
			int chords_number = UnityEngine.Random.Range(3, 5);

            DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
            matrix.MatrixElementsOnlyInOctave();

            List<int[]> chords = new List<int[]>();

            // Three orderings as in Fibonacci: small to big, big to small, or alternating, all
            // with _Ordered_H.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);
						chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

                case 1:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);
						chords = matrix.ChordsList_BigToSmall(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

                case 2:
					int start = UnityEngine.Random.Range(0, 2);

                    for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);

						if ((i + start) % 2 == 0)
							chords = matrix.ChordsList_BigToSmall(chords);
						else
							chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;
            }

            // The treble is realised in a single key; a second key may be used for the bass after
            // the treble pass.
            PitchClass pitClass = new PitchClass(true);

            for (int i = 0; i < chords_number; i++)
            {
                List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

                for (int j = 0; j < 3; j++)
                {
                    CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClass);
                    cnsListA.Add(tempcNoteSeq);
                }

                completeNoteSequences.Add(cnsListA);
            }

			// The default is always replaced: Fast with probability 1/5, Moderato 3/5 and Slow
			// 1/5.
			Tempo tempo = new Tempo(TempoSpeed.VeryFast);

			switch (UnityEngine.Random.Range(0, 5))
			{
				case 0:
					tempo = new Tempo(TempoSpeed.Fast);
					break;

				case 1:
				case 2:
				case 3:
					tempo = new Tempo(TempoSpeed.Moderato);
					break;
				case 4:
					tempo = new Tempo(TempoSpeed.Slow);
					break;
			}

			var pitch0up = new Pitch(pitClass.pitchname, pitClass.alteration, 5);

            // The tempo is given per half note; the meter is a hidden 1/8 without bar lines. No
            // accidental style is set, so accidentals follow the key signature.
            lilypond_score =
				"\\score {" +
				"\n" +
				"\n\\new GrandStaff { <<" +
				"\n\t" +
				"\n\t\\new Staff = \"up\" {" +
				"\n\t\t" +
				"\n\t\t\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n\t\t\\tempo \"" + tempo.marking + "\" 2 = " + tempo.bpm.ToString() +
				"\n\t\t \\omit BarNumber" +
				"\n\t\t\\set Timing.defaultBarType = \"\"" +
				"\n\t\t\\clef violin" +
				"\n\t\t\\time 1/8" +
				"\n\t\t\\override Staff.TimeSignature #'stencil = ##f " +
				"\n\t\t\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n\t \\override Beam.breakable = ##t" +
				"\n\t";

			CompleteNote pivot = new CompleteNote(PitchName.C,20,20,new Duration(4,4));

            // For every group, all its chords are first moved below pitA. The second loop then
            // writes one figure per chord from the moved notes.
            for (int x = 0; x < chords_number; x++)
            {
				for (int j = 0; j < completeNoteSequences[x][0].content.Count; j++) {

					//	up
					if (pitA.ToMidiNoteNumber() - completeNoteSequences[x][0].content[j].ToMidiNoteNumber() >= 12) {
						int shift = (pitA.ToMidiNoteNumber() - completeNoteSequences[x][0].content[j].ToMidiNoteNumber()) / 12;
						completeNoteSequences[x][0].content[j].octave += shift;
						completeNoteSequences[x][1].content[j].octave += shift;
						completeNoteSequences[x][2].content[j].octave += shift;
					}
					else if (pitA.ToMidiNoteNumber() - completeNoteSequences[x][0].content[j].ToMidiNoteNumber() < 0){
						int shift = (completeNoteSequences[x][0].content[j].ToMidiNoteNumber() - pitA.ToMidiNoteNumber()) / 12 + 1;
						completeNoteSequences[x][0].content[j].octave -= shift;
						completeNoteSequences[x][1].content[j].octave -= shift;
						completeNoteSequences[x][2].content[j].octave -= shift;
					}
				}

				for (int i = 0; i < completeNoteSequences [x] [0].content.Count; i++) {
					CompleteNoteSequence tempHigher = completeNoteSequences [x] [0];
					CompleteNoteSequence tempMiddle = completeNoteSequences [x] [1];
					CompleteNoteSequence tempLower = completeNoteSequences [x] [2];

					// A tie is written when this figure's starting note has the same MIDI number
					// and alteration as the note the previous figure ended on, which pivot holds.
					if (pivot.alteration == tempHigher.content[i].alteration && pivot.ToMidiNoteNumber() == tempHigher.content[i].ToMidiNoteNumber()) {
						lilypond_score += "~ ";
					}

					// The figure opens with the upper note as a beamed eighth; the following notes
					// inherit the eighth until doppia inserts other durations.
					lilypond_score = lilypond_score + tempHigher.content [i].ToLilyPondString () + "8[";
					// Working in degrees of pitClass keeps every scale step diatonic to the key
					// used for the notes.
					CompleteDegree higherDegree = tempHigher.content [i].ToCompleteDegree (Heptatonic.Mode.Major, pitClass);
					CompleteDegree middleDegree = tempMiddle.content [i].ToCompleteDegree (Heptatonic.Mode.Major, pitClass);
					CompleteDegree lowerDegree = tempLower.content [i].ToCompleteDegree (Heptatonic.Mode.Major, pitClass);

					// The loop ends only when a step lands exactly on the middle note's MIDI
					// number. It therefore relies on the middle voice lying below the upper voice
					// on the same scale, as the chord material provides. The last note written by
					// the loop is the middle note itself.
					while (higherDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass).ToMidiNoteNumber () != middleDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass).ToMidiNoteNumber ()) {
						higherDegree.Transpose (new Step (-2));
						lilypond_score = lilypond_score + higherDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass).ToLilyPondString () + " ";
					}
						
					// The turn: one step back up writes the neighbour above the middle note, and
					// the following step down writes the middle note again. The figure so far is
					// upper, the notes down to the middle, the neighbour, then the middle.
					higherDegree.Transpose (new Step (2));
					lilypond_score = lilypond_score + higherDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass).ToLilyPondString () + " ";

					if (doppia) {
						lilypond_score += "16 ";
					}

					higherDegree.Transpose (new Step (-2));
					lilypond_score = lilypond_score + higherDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass).ToLilyPondString () + " ";

					// The second descent runs from the middle note down to the lower voice,
					// writing every step including the lower note itself, under the same
					// exact-landing requirement as the first loop.
					while (higherDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass).ToMidiNoteNumber () != lowerDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass).ToMidiNoteNumber ()) {
						higherDegree.Transpose (new Step (-2));
						lilypond_score = lilypond_score + higherDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass).ToLilyPondString () + " ";

						if (doppia) {
							lilypond_score += "8 ";
						}
					}

					lilypond_score += "] ";

					// The figure's last note becomes the tie reference for the next figure's first
					// note.
					pivot = lowerDegree.ToCompleteNote (Heptatonic.Mode.Major, pitClass);
				}
			}

			// On a 0 the bass gets a new key: the notes are rebuilt from the untouched degree
			// sequences, which discards the treble's octave shifts, and pitch0up changes so the
			// bass key signature differs from the treble's. On a 1 the bass reuses the shifted
			// treble notes.
			int other_pitch_class = UnityEngine.Random.Range (0, 2);

			if (other_pitch_class == 0) {
				pitClass = new PitchClass(true);
				pitch0up = new Pitch(pitClass.pitchname, pitClass.alteration, 5);

				completeNoteSequences.Clear ();

				for (int i = 0; i < chords_number; i++)
				{
					List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

					for (int j = 0; j < 3; j++)
					{
						CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClass);
						cnsListA.Add(tempcNoteSeq);
					}

					completeNoteSequences.Add(cnsListA);
				}
			}

            // The treble closes with a fermata and final bar line. The bass header uses pitch0up,
            // which is the new key when one was chosen above.
            lilypond_score +=
				"\\fermata" +
				"\n	" +
			"\n	\\bar \"|.\"}" +
            "\n" +
				"\n\\new Staff = \"down\" {" +
				"\n" +
				"\n	\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n	\\clef bass" +
				"\n	\\override Staff.TimeSignature #'stencil = ##f " +
				"\n		\\key " + pitch0up.ToLilyPondString() + " \\major" +
                "\n	";

            // The bass shift pass walks backwards, but each position is handled independently, so
            // the order does not change the result.
            for (int y = 0; y < chords_number; y++)
            {
				for (int j = completeNoteSequences[y][0].content.Count-1; j >= 0; j--)
				{
					// Lowers all three voices by distance / 12 octaves when the bottom voice is an
					// octave or more above pitB; bottom voices already within that octave stay.
					if (completeNoteSequences[y][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber() >= 12) {
						int shift = (completeNoteSequences[y][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber()) / 12;
						completeNoteSequences[y][0].content[j].octave -= shift;
						completeNoteSequences[y][1].content[j].octave -= shift;
						completeNoteSequences[y][2].content[j].octave -= shift;
					}
				}

                // Chords of each group are written last to first, so the bass runs through the
                // group backwards. On the first figure pivot still holds the treble's last lower
                // note.
                for (int i = completeNoteSequences[y][0].content.Count - 1; i >= 0; i--)
                {
                    CompleteNoteSequence tempcNoteSeqA = completeNoteSequences[y][0];
                    CompleteNoteSequence tempcNoteSeqB = completeNoteSequences[y][1];
                    CompleteNoteSequence tempcNoteSeqC = completeNoteSequences[y][2];

					if (pivot.alteration == tempcNoteSeqC.content[i].alteration && pivot.ToMidiNoteNumber() == tempcNoteSeqC.content[i].ToMidiNoteNumber()) {
						lilypond_score += "~ ";
					}

                    // The bass figure starts from the lower voice and opens a beamed eighth.
                    lilypond_score = lilypond_score + tempcNoteSeqC.content[i].ToLilyPondString() + "8[";
                    CompleteDegree degree_A = tempcNoteSeqA.content[i].ToCompleteDegree(Heptatonic.Mode.Major, pitClass);
                    CompleteDegree degree_B = tempcNoteSeqB.content[i].ToCompleteDegree(Heptatonic.Mode.Major, pitClass);
                    CompleteDegree degree_C = tempcNoteSeqC.content[i].ToCompleteDegree(Heptatonic.Mode.Major, pitClass);

                    // Rises step by step from the lower voice until it lands exactly on the middle
                    // voice, writing each step including the middle note.
                    while (degree_C.ToCompleteNote(Heptatonic.Mode.Major, pitClass).ToMidiNoteNumber() != degree_B.ToCompleteNote(Heptatonic.Mode.Major, pitClass).ToMidiNoteNumber())
                    {
                        degree_C.Transpose(new Step(2));

                        lilypond_score = lilypond_score + degree_C.ToCompleteNote(Heptatonic.Mode.Major, pitClass).ToLilyPondString() + " ";
                    }

					// The turn below the middle note: one step down is written, then the degree
					// returns up and the middle note is written again from degree_B, which now has
					// the same pitch as degree_C.
					degree_C.Transpose(new Step(-2));

                    lilypond_score = lilypond_score + degree_C.ToCompleteNote(Heptatonic.Mode.Major, pitClass).ToLilyPondString() + " ";

					if (doppia) {
						lilypond_score += "16 ";
					}

					degree_C.Transpose(new Step(2));

					lilypond_score = lilypond_score + degree_B.ToCompleteNote(Heptatonic.Mode.Major, pitClass).ToLilyPondString() + " ";
                    
					// The final ascent runs from the middle note to the upper voice, writing every
					// step, with an extra 8 token after each when doppia is set.
					while (degree_C.ToCompleteNote(Heptatonic.Mode.Major, pitClass).ToMidiNoteNumber() != degree_A.ToCompleteNote(Heptatonic.Mode.Major, pitClass).ToMidiNoteNumber())
                    {
                        degree_C.Transpose(new Step(2));

                        lilypond_score = lilypond_score + degree_C.ToCompleteNote(Heptatonic.Mode.Major, pitClass).ToLilyPondString() + " ";

						if (doppia) {
							lilypond_score += "8 ";
						}
                    }

					lilypond_score += "] ";

					// The upper note ends the bass figure and becomes the tie reference for the
					// next one.
					pivot = degree_A.ToCompleteNote(Heptatonic.Mode.Major, pitClass);
                }
            }

			// Closes the bass staff with a fermata, then the GrandStaff, layout and MIDI blocks.
			lilypond_score +=
				"\\fermata" +
				"\n" +
				"\n}" +
				"\n" +
				"\n>> }" +
				"\n" +
				"\n\\layout {\\context {" +
				"\n \\Score" +
				"\n \\omit BarNumber}}" +
				"\n\\midi { } }";

			lilypond = lilypond_opening + lilypond_score;

			Debug.Log (lilypond);
		}

        /// <summary>
        /// Writes each chord as a block chord whose length or meter comes from one of two schemes.
        /// In the first, the chord's span in semitones becomes a time signature in sixteenths. In
        /// the second, half notes alternate with short slurred chords. Both staves use the same
        /// scheme and the same random choices, so their durations match chord for chord.
        /// </summary>
        void Chorale()
        {
			Pitch pitA = higherPitch;
			Pitch pitB = lowerPitch;

			// Integer upper bound is exclusive, so there are 3 to 5 groups, with chord lists drawn
			// from indices 10 to 19.
			int chords_number = UnityEngine.Random.Range(3, 6);

            DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
            matrix.MatrixElementsOnlyInOctave();

            List<int[]> chords = new List<int[]>();

            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);
						chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

                case 1:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);
						chords = matrix.ChordsList_BigToSmall(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

                case 2:
					int start = UnityEngine.Random.Range(0, 2);

                    for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);

						if ((i + start) % 2 == 0)
							chords = matrix.ChordsList_BigToSmall(chords);
						else
							chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;
            }

            PitchClass pitClass = new PitchClass(true);

			List<PitchClass> pitClasses = new List<PitchClass>();

			// The same modulation scheme as Fibonacci: one key, or a new key per group with each
			// group's last chord respelt in the next.
			bool oneScale = UnityEngine.Random.value > 0.5f;

			for (int i = 0; i <= chords_number; i++) {

				if (i == 0 || oneScale)
					pitClasses.Add(pitClass);
				else {
					pitClass = new PitchClass(true);
					pitClasses.Add(pitClass);
				}
			}

			for (int i = 0; i < chords_number; i++)
			{
				List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

				for (int j = 0; j < 3; j++)
				{
					CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClasses[i]);

					if (!oneScale)
					{
						tempcNoteSeq.content.RemoveAt(tempcNoteSeq.content.Count - 1);
						CompleteNote lastNote = completeDegreeSequences[i][j].content[completeDegreeSequences[i][j].content.Count - 1].ToCompleteNote(Heptatonic.Mode.Major, pitClasses[i + 1]);
						tempcNoteSeq.content.Add(lastNote);
					}
					cnsListA.Add(tempcNoteSeq);
				}

				completeNoteSequences.Add(cnsListA);
			}

			// The default is always replaced: VerySlow with probability 3/5, Slow 1/5 and Moderato
			// 1/5.
			Tempo tempo = new Tempo(TempoSpeed.VeryFast);

			switch (UnityEngine.Random.Range(0, 5))
			{
				case 0:
				case 1:
				case 2:
					tempo = new Tempo(TempoSpeed.VerySlow);
					break;

				case 3:
					tempo = new Tempo(TempoSpeed.Slow);
					break;

				case 4:
					tempo = new Tempo(TempoSpeed.Moderato);
					break;
			}

			// mezza selects the span-as-meter scheme and twoEight the slurred alternation. Both
			// are drawn once and used by the treble and the bass.
			bool mezza = UnityEngine.Random.value > 0.5f;
			bool twoEight = UnityEngine.Random.value > 0.5f;

			// Raises 2 to a power of 2, 3 or 4, giving 4, 8 or 16. That value is both the \time
			// denominator and the LilyPond duration of the short chords, so they are quarters,
			// eighths or sixteenths.
			int ottavi = UnityEngine.Random.Range(2, 5);
			ottavi = (int)Mathf.Pow (2, ottavi);

			var pitch0up = new Pitch(pitClass.pitchname, pitClass.alteration, 5);

			// A modulating chorale gets a C major signature, and the dodecaphonic-first style
			// prints the accidentals.
			if (!oneScale) {
				pitch0up = new Pitch(PitchName.C, 0, 5);
			}

			lilypond_score =
				"\\score {" +
				"\n" +
				"\n\\new GrandStaff { <<" +
				"\n\t" +
				"\n\t\\new Staff = \"up\" {" +
				"\n\t\t" +
				"\n\t\t\\set Staff.midiInstrument = #\"harpsichord\"" +
			"\n\t\t\\tempo \"" + tempo.marking + "\" 2 = " + tempo.bpm.ToString() +
				"\n\t\t \\omit BarNumber" +
				"\n\t\t\\set Timing.defaultBarType = \"\"" +
				"\n\t\t\\clef violin" +
				"\n\t\t\\time 1/8" +
				"\n\t\t\\override Staff.TimeSignature #'stencil = ##f " +
				"\n\t\t\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n\t \\override Beam.breakable = ##t" +
				"\n\t\\accidentalStyle dodecaphonic-first" +
			"\n\t";


            for (int i = 0; i < chords_number; i++)
            {
                for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
                {
					//	up
					if (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() >= 12) {
						// Moves the chord by whole octaves so its top voice lies 0 to 12 semitones
						// below pitA, raising by distance / 12 or lowering by distance / 12 + 1.
						int shift = (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber()) / 12;
						completeNoteSequences[i][0].content[j].octave += shift;
						completeNoteSequences[i][1].content[j].octave += shift;
						completeNoteSequences[i][2].content[j].octave += shift;
					}
					else if (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() < 0){
						int shift = (completeNoteSequences[i][0].content[j].ToMidiNoteNumber() - pitA.ToMidiNoteNumber()) / 12 + 1;
						completeNoteSequences[i][0].content[j].octave -= shift;
						completeNoteSequences[i][1].content[j].octave -= shift;
						completeNoteSequences[i][2].content[j].octave -= shift;
					}

					// The chord text is built once and reused, for example twice when a tie is
					// needed.
					string chord = "<" + completeNoteSequences[i][0].content[j].ToLilyPondString() + " " +
						completeNoteSequences[i][1].content[j].ToLilyPondString() + " " +
						completeNoteSequences[i][2].content[j].ToLilyPondString() + ">";

					// The sum telescopes to top minus bottom, the chord's span in semitones. For
					// example, MIDI 72, 67 and 60 give 5 + 7 = 12, which the mezza scheme turns
					// into \time 12/16 and a dotted half.
					int sixteenths = (completeNoteSequences [i] [0].content [j].ToMidiNoteNumber () - completeNoteSequences [i] [1].content [j].ToMidiNoteNumber ())
					                 + (completeNoteSequences [i] [1].content [j].ToMidiNoteNumber () - completeNoteSequences [i] [2].content [j].ToMidiNoteNumber ());

					if (mezza) {
						// Each span from 1 to 15 gets a meter of span/16 and notes that fill it
						// exactly. Spans without a single dotted value are tied: 5 = 3 + 2, 9 = 6
						// + 3, 10 = 6 + 4, 11 = 8 + 3 and 13 = 12 + 1 sixteenths. A span of 0 or
						// above 15 matches no case, and only the fermata and newline are written.
						switch (sixteenths) {
						case 1:
							lilypond_score += "\\time 1/16\n\t"+
								chord + "16\n\t";
							break;

						case 2:
							lilypond_score += "\\time 2/16\n\t"+
								chord + "8\n\t";
							break;

						case 3:
							lilypond_score += "\\time 3/16\n\t"+
								chord + "8.\n\t";
							break;

						case 4:
							lilypond_score += "\\time 4/16\n\t"+
								chord + "4\n\t";
							break;

						case 5:
							lilypond_score += "\\time 5/16\n\t"+
								chord + "8. ~ "+chord+"8\n\t";
							break;

						case 6:
							lilypond_score += "\\time 6/16\n\t"+
								chord + "4.\n\t";
							break;

						case 7:
							lilypond_score += "\\time 7/16\n\t"+
								chord + "4..\n\t";
							break;

						case 8:
							lilypond_score += "\\time 8/16\n\t"+
								chord + "2\n\t";
							break;

						case 9:
							lilypond_score += "\\time 9/16\n\t"+
								chord + "4. ~ "+chord+"8.\n\t";
							break;

						case 10:
							lilypond_score += "\\time 10/16\n\t"+
								chord + "4. ~ "+chord+"4\n\t";
							break;

						case 11:
							lilypond_score += "\\time 11/16\n\t"+
								chord + "2 ~ "+chord+"8.\n\t";
							break;

						case 12:
							lilypond_score += "\\time 12/16\n\t"+
								chord + "2.\n\t";
							break;

						case 13:
							lilypond_score += "\\time 13/16\n\t"+
								chord + "2. ~ "+chord+"16\n\t";
							break;

						case 14:
							lilypond_score += "\\time 14/16\n\t"+
								chord + "2..\n\t";
							break;

						case 15:
							lilypond_score += "\\time 15/16\n\t"+
								chord + "2...\n\t";
							break;
						}
					} else {
						// In the second scheme every chord but the group's last lasts 8/16 or
						// 1/ottavi, and the last gets a 16/16 whole note.
						if (j != completeNoteSequences [i] [0].content.Count - 1) {
							// Without twoEight every chord is a half note in 8/16. With twoEight
							// only even positions are, and each one after position 0 closes the
							// slur opened by the short chord before it.
							if (!twoEight || j % 2 == 0) {
								lilypond_score += "\\time 8/16\n\t"+ chord + "2";

								if (twoEight && j != 0)
									lilypond_score += ")";

								lilypond_score += "\n\t";
							} else {
								// Odd positions under twoEight become one short chord in a bar of
								// 1/ottavi, opening a slur. For example, with ottavi 8 this writes
								// \time 1/8 and the chord with 8(.
								lilypond_score += "\\time 1/"+ottavi+"\n\t"+
									chord + ottavi +"(\n\t";
							}
						} else {
							// The last chord is a whole note under 16/16. With twoEight, at an even
							// position it closes the slur opened by the odd chord before it.
							lilypond_score += "\\time 16/16\n\t"+
								chord + "1";
							if (twoEight && j%2==0)
								lilypond_score += ")";
							lilypond_score += "\n\t";
						}
					}

					// As in the other forms, every group, not just the last, ends on a fermata.
					if (j == completeNoteSequences[i][0].content.Count - 1)
                    {
                        lilypond_score += "\\fermata\n";
                    }

                    lilypond_score += "\n";
                }
            }

			// The bass header repeats the key and accidental style; the meter changes come from
			// the bass chords themselves.
			lilypond_score += 
				"\n\\bar \"|.\"}" +
				"\n" +
                "\n\\new Staff = \"down\" {" +
                "\n" +
                "\n	\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n	\\clef bass" +
				"\n	\\override Staff.TimeSignature #'stencil = ##f " +
				"\n		\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n	\\accidentalStyle dodecaphonic-first" +
				"\n	";

			
			// The bass pass recomputes the span from the lowered notes. All three voices move by
			// the same number of octaves, so the span, and with it each time signature and
			// duration, equals the treble's and the staves stay aligned.
			for (int i = 0; i < chords_number; i++)
			{
				for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++) {
					//	down
					if (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber() >= 12) {
						// Lowers the chord by distance / 12 octaves when its bottom voice is an
						// octave or more above pitB.
						int shift = (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber()) / 12;
						completeNoteSequences[i][0].content[j].octave -= shift;
						completeNoteSequences[i][1].content[j].octave -= shift;
						completeNoteSequences[i][2].content[j].octave -= shift;
					}

					string chord = "<" + completeNoteSequences[i][0].content[j].ToLilyPondString() + " " +
						completeNoteSequences[i][1].content[j].ToLilyPondString() + " " +
						completeNoteSequences[i][2].content[j].ToLilyPondString() + ">";

					// Same telescoping span as the treble: top minus bottom, unchanged by the
					// equal octave shift.
					int sixteenths = (completeNoteSequences [i] [0].content [j].ToMidiNoteNumber () - completeNoteSequences [i] [1].content [j].ToMidiNoteNumber ())
						+ (completeNoteSequences [i] [1].content [j].ToMidiNoteNumber () - completeNoteSequences [i] [2].content [j].ToMidiNoteNumber ());

					if (mezza) {
						switch (sixteenths) {
						case 1:
							lilypond_score += "\\time 1/16\n\t"+
								chord + "16\n\t";
							break;

						case 2:
							lilypond_score += "\\time 2/16\n\t"+
								chord + "8\n\t";
							break;

						case 3:
							lilypond_score += "\\time 3/16\n\t"+
								chord + "8.\n\t";
							break;

						case 4:
							lilypond_score += "\\time 4/16\n\t"+
								chord + "4\n\t";
							break;

						case 5:
							lilypond_score += "\\time 5/16\n\t"+
								chord + "8. ~ "+chord+"8\n\t";
							break;

						case 6:
							lilypond_score += "\\time 6/16\n\t"+
								chord + "4.\n\t";
							break;

						case 7:
							lilypond_score += "\\time 7/16\n\t"+
								chord + "4..\n\t";
							break;

						case 8:
							lilypond_score += "\\time 8/16\n\t"+
								chord + "2\n\t";
							break;

						case 9:
							lilypond_score += "\\time 9/16\n\t"+
								chord + "4. ~ "+chord+"8.\n\t";
							break;

						case 10:
							lilypond_score += "\\time 10/16\n\t"+
								chord + "4. ~ "+chord+"4\n\t";
							break;

						case 11:
							lilypond_score += "\\time 11/16\n\t"+
								chord + "2 ~ "+chord+"8.\n\t";
							break;

						case 12:
							lilypond_score += "\\time 12/16\n\t"+
								chord + "2.\n\t";
							break;

						case 13:
							lilypond_score += "\\time 13/16\n\t"+
								chord + "2. ~ "+chord+"16\n\t";
							break;

						case 14:
							lilypond_score += "\\time 14/16\n\t"+
								chord + "2..\n\t";
							break;

						case 15:
							lilypond_score += "\\time 15/16\n\t"+
								chord + "2...\n\t";
							break;
						}
					} else {
						if (j != completeNoteSequences [i] [0].content.Count - 1) {
							if (!twoEight || j % 2 == 0) {
								lilypond_score += "\\time 8/16\n\t"+ chord + "2";

								if (twoEight && j != 0)
									lilypond_score += ")";

								lilypond_score += "\n\t";
							} else {
								lilypond_score += "\\time 1/"+ottavi+"\n\t"+
									chord + ottavi +"(\n\t";
							}
						} else {
							lilypond_score += "\\time 16/16\n\t"+
								chord + "1";
							if (twoEight && j%2==0)
								lilypond_score += ")";
							lilypond_score += "\n\t";
						}
					}

					if (j == completeNoteSequences[i][0].content.Count - 1)
					{
						lilypond_score += "\\fermata\n";
					}

					lilypond_score += "\n";
				}	
			}

			lilypond_score +=
				"\n}" +
				"\n" +
				"\n>> }" +
				"\n" +
				"\n\\layout {\\context {" +
				"\n \\Score" +
				"\n \\omit BarNumber}}" +
				"\n\\midi { } }";

			lilypond = lilypond_opening + lilypond_score;

			Debug.Log (lilypond);
		}

        /// <summary>
        /// Writes each chord as a beamed eighth-note figure that opens on one outer voice and the
        /// middle voice, then alternates the other outer voice with the middle voice a chosen
        /// number of times. Each group ends on a half-note block chord. The voice order is chosen
        /// separately for each staff, while the figure length is shared, so both staves last the
        /// same.
        /// </summary>
        void Arpeggio()
        {
			Pitch pitA = higherPitch;
			Pitch pitB = lowerPitch;

			// Integer upper bound is exclusive, so there are 3 or 4 groups, with chord lists drawn
			// from indices 10 to 24, the widest band used in this class.
			int chords_number = UnityEngine.Random.Range(3, 5);

            DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
            matrix.MatrixElementsOnlyInOctave();

            List<int[]> chords = new List<int[]>();

            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 25)], true);
						chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

                case 1:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 25)], true);
						chords = matrix.ChordsList_BigToSmall(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

                case 2:
					int start = UnityEngine.Random.Range(0, 2);

                    for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 25)], true);

						if ((i + start) % 2 == 0)
							chords = matrix.ChordsList_BigToSmall(chords);
						else
							chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;
            }

            PitchClass pitClass = new PitchClass(true);

			List<PitchClass> pitClasses = new List<PitchClass>();

			bool oneScale = UnityEngine.Random.value > 0.5f;

			for (int i = 0; i <= chords_number; i++) {

				if (i == 0 || oneScale)
					pitClasses.Add(pitClass);
				else {
					pitClass = new PitchClass(true);
					pitClasses.Add(pitClass);
				}
			}

			for (int i = 0; i < chords_number; i++)
			{
				List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

				for (int j = 0; j < 3; j++)
				{
					CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClasses[i]);

					if (!oneScale)
					{
						tempcNoteSeq.content.RemoveAt(tempcNoteSeq.content.Count - 1);
						CompleteNote lastNote = completeDegreeSequences[i][j].content[completeDegreeSequences[i][j].content.Count - 1].ToCompleteNote(Heptatonic.Mode.Major, pitClasses[i + 1]);
						tempcNoteSeq.content.Add(lastNote);
					}
					cnsListA.Add(tempcNoteSeq);
				}

				completeNoteSequences.Add(cnsListA);
			}

			// The default is always replaced: Fast with probability 2/5, and VeryFast, Slow and
			// Moderato 1/5 each.
			Tempo tempo = new Tempo(TempoSpeed.VeryFast);

			switch (UnityEngine.Random.Range(0, 5))
			{
				case 0:
				case 1:
					tempo = new Tempo(TempoSpeed.Fast);
					break;

				case 2:
					tempo = new Tempo(TempoSpeed.VeryFast);
					break;

				case 3:
					tempo = new Tempo(TempoSpeed.Slow);
					break;

				case 4:
					tempo = new Tempo(TempoSpeed.Moderato);
					break;
			}

			bool twoArrival = UnityEngine.Random.value > 0.5f;

			var pitch0up = new Pitch(pitClass.pitchname, pitClass.alteration, 5);

			if (!oneScale) {
				pitch0up = new Pitch(PitchName.C, 0, 5);
			}

			lilypond_score =
				"\\score {" +
				"\n" +
				"\n\\new GrandStaff { <<" +
				"\n\t" +
				"\n\t\\new Staff = \"up\" {" +
				"\n\t\t" +
				"\n\t\t\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n\t\t\\tempo \"" + tempo.marking + "\" 2 = " + tempo.bpm.ToString() +
				"\n\t\t \\omit BarNumber" +
				"\n\t\t\\set Timing.defaultBarType = \"\"" +
				"\n\t\t\\clef violin" +
				"\n\t\t\\time 1/8" +
				"\n\t\t\\override Staff.TimeSignature #'stencil = ##f " +
				"\n\t\t\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n\t \\override Beam.breakable = ##t" +
				"\n\t\\accidentalStyle dodecaphonic-first" +
			"\n\t";

			// With multiQuarters the treble figure starts from voice 0 and alternates voice 2 with
			// voice 1; otherwise it starts from voice 2 and alternates voice 0. multiQuartersDown
			// makes the same choice for the bass on its own.
			bool multiQuarters = UnityEngine.Random.value > 0.5f;
			bool multiQuartersDown = UnityEngine.Random.value > 0.5f;

			// Integer upper bound is exclusive, so the alternating pair repeats 1 to 4 times in
			// every figure of the piece.
			int measures = UnityEngine.Random.Range (1, 5);

			for (int i = 0; i < chords_number; i++)
			{
				for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
				{
					//	up
					if (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() >= 12) {
						int shift = (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber()) / 12;
						completeNoteSequences[i][0].content[j].octave += shift;
						completeNoteSequences[i][1].content[j].octave += shift;
						completeNoteSequences[i][2].content[j].octave += shift;
					}
					else if (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() < 0){
						int shift = (completeNoteSequences[i][0].content[j].ToMidiNoteNumber() - pitA.ToMidiNoteNumber()) / 12 + 1;
						completeNoteSequences[i][0].content[j].octave -= shift;
						completeNoteSequences[i][1].content[j].octave -= shift;
						completeNoteSequences[i][2].content[j].octave -= shift;
					}

					// These placeholders are replaced on every path by references to the chord's
					// notes, chosen by the voice-order flag.
					CompleteNote higherNote = new CompleteNote();
					CompleteNote middleNote = new CompleteNote();
					CompleteNote lowerNote = new CompleteNote();

					if (multiQuarters) {
						higherNote = completeNoteSequences [i] [0].content [j];
						middleNote = completeNoteSequences [i] [1].content [j];
						lowerNote = completeNoteSequences [i] [2].content [j];
					} else {
						higherNote = completeNoteSequences [i] [2].content [j];
						middleNote = completeNoteSequences [i] [1].content [j];
						lowerNote = completeNoteSequences [i] [0].content [j];
					}

					// A figure is the first slot's note as a beamed eighth, then the middle, then
					// measures pairs of third slot and middle: 2 + 2 × measures eighths. For
					// example, measures 3 gives 8 eighths. The bass uses the same measures, so
					// matching figures have equal length.
					lilypond_score += "\\time 1/16\n\t"+
						higherNote.ToLilyPondString() + "8[ " +
						middleNote.ToLilyPondString();

					for (int k = 0; k < measures; k++) {
						lilypond_score = lilypond_score + " " + lowerNote.ToLilyPondString() + " ";

						lilypond_score += middleNote.ToLilyPondString();
					}

					lilypond_score += "]";

					// After the group's last figure comes a block chord half note in 8/16, in the
					// same slot order as the figure.
					if (j == completeNoteSequences[i][0].content.Count - 1)
					{
						lilypond_score += "\\time 8/16\n\t <" + higherNote.ToLilyPondString() +
						" " + middleNote.ToLilyPondString() + " " + lowerNote.ToLilyPondString() + ">2\n\t";
					}

					// Unlike the other forms, only the last chord of the whole piece carries a
					// fermata.
					if (i == chords_number - 1 && j == completeNoteSequences[i][0].content.Count - 1)
					{
						lilypond_score += "\\fermata\n";
					}

					lilypond_score += "\n";
				}
			}

			lilypond_score +=
				"\n\\bar \"|.\"}" +
				"\n" +
			"\n\\new Staff = \"down\" {" +
				"\n" +
				"\n	\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n	\\clef bass" +
				"\n	\\override Staff.TimeSignature #'stencil = ##f " +
				"\n		\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n	\\accidentalStyle dodecaphonic-first" +
				"\n	";

				// The bass pass repeats the figure writing with the lowered notes, the bass voice
				// order, and the same measures count.
				for (int i = 0; i < chords_number; i++)
				{
					for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
					{
						//	down
						if (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber() >= 12) {
							// Lowers the chord by distance / 12 octaves when its bottom voice is
							// an octave or more above pitB.
							int shift = (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber()) / 12;
							completeNoteSequences[i][0].content[j].octave -= shift;
							completeNoteSequences[i][1].content[j].octave -= shift;
							completeNoteSequences[i][2].content[j].octave -= shift;
						}

						CompleteNote higherNote = new CompleteNote();
						CompleteNote middleNote = new CompleteNote();
						CompleteNote lowerNote = new CompleteNote();

						if (multiQuartersDown) {
							higherNote = completeNoteSequences [i] [0].content [j];
							middleNote = completeNoteSequences [i] [1].content [j];
							lowerNote = completeNoteSequences [i] [2].content [j];
						} else {
							higherNote = completeNoteSequences [i] [2].content [j];
							middleNote = completeNoteSequences [i] [1].content [j];
							lowerNote = completeNoteSequences [i] [0].content [j];
						}

						lilypond_score += "\\time 1/16\n\t"+
							higherNote.ToLilyPondString() + "8[ " +
						middleNote.ToLilyPondString();

						for (int k = 0; k < measures; k++) {
							lilypond_score = lilypond_score + " " + lowerNote.ToLilyPondString() + " ";

							lilypond_score += middleNote.ToLilyPondString();
						}

						lilypond_score += "]";

						if (j == completeNoteSequences[i][0].content.Count - 1)
						{
							lilypond_score += "\\time 8/16\n\t <" + higherNote.ToLilyPondString() +
								" " + middleNote.ToLilyPondString() + " " + lowerNote.ToLilyPondString() + ">2\n\t";
						}

						if (i == chords_number - 1 && j == completeNoteSequences[i][0].content.Count - 1)
						{
							lilypond_score += "\\fermata\n";
						}

						lilypond_score += "\n";
					}
				}

				lilypond_score +=
					"\n}" +
					"\n" +
					"\n>> }" +
					"\n" +
					"\n\\layout {\\context {" +
					"\n \\Score" +
					"\n \\omit BarNumber}}" +
					"\n\\midi { } }";

			lilypond = lilypond_opening + lilypond_score;

			Debug.Log (lilypond);
		}

		/// <summary>
		/// Writes a treble line of two- or three-note beamed eighth groups, taking each chord's
		/// voices in an order that cycles through all six permutations. It omits a chord's first
		/// note when it would repeat the previous chord's last note. For every group it builds a
		/// matching bass line in the white string, usually an octave below the first treble note,
		/// switching clef as the line crosses the middle register. Each bass note lasts exactly as
		/// long as its treble group.
		/// </summary>
		void Melodia()
		{
			// Integer upper bound is exclusive, so there are 5 to 9 chord groups.
			int chords_number = UnityEngine.Random.Range(5, 10);

			DiatonicMatrixTwo matrix = new DiatonicMatrixTwo();
			matrix.MatrixElementsOnlyInOctave();

			Tempo tempo = new Tempo(TempoSpeed.VeryFast);

			// Fast (2/5) and Slow (1/5) call MatrixElementsOnlyInOctave a second time after the
			// call above; Moderato (2/5) does not.
			switch (UnityEngine.Random.Range(0, 5))
			{
				case 0:
				case 1:
					tempo = new Tempo(TempoSpeed.Fast);
					matrix.MatrixElementsOnlyInOctave();
					break;

				case 2:
					tempo = new Tempo(TempoSpeed.Slow);
					matrix.MatrixElementsOnlyInOctave();
					break;

				case 3:
				case 4:
					tempo = new Tempo(TempoSpeed.Moderato);
					break;
			}

			List<int[]> chords = new List<int[]>();

			// The same four orderings as AlternatingHands, with the 13 to 23 index band.
			switch (UnityEngine.Random.Range(0, 4))
			{
				case 0:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Random(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 1:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 2:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);
						chords = matrix.ChordsList_BigToSmall(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 3:
					int start = UnityEngine.Random.Range(0, 2);

					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(13, 24)], true);

						if ((i + start) % 2 == 0)
							chords = matrix.ChordsList_BigToSmall(chords);
						else
							chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;
			}


			PitchClass pitClass = new PitchClass(true);

			List<PitchClass> pitClasses = new List<PitchClass>();

			// The same modulation scheme as Fibonacci: one key, or a new key per group with each
			// group's last chord respelt in the next.
			bool oneScale = UnityEngine.Random.value > 0.5f;

			for (int i = 0; i <= chords_number; i++) {

				if (i == 0 || oneScale)
					pitClasses.Add(pitClass);
				else {
					pitClass = new PitchClass(true);
					pitClasses.Add(pitClass);
				}
			}

			for (int i = 0; i < chords_number; i++)
			{
				List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

				for (int j = 0; j < 3; j++)
				{
					CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClasses[i]);

					if (!oneScale)
					{
						tempcNoteSeq.content.RemoveAt(tempcNoteSeq.content.Count - 1);
						CompleteNote lastNote = completeDegreeSequences[i][j].content[completeDegreeSequences[i][j].content.Count - 1].ToCompleteNote(Heptatonic.Mode.Major, pitClasses[i + 1]);
						tempcNoteSeq.content.Add(lastNote);
					}
					cnsListA.Add(tempcNoteSeq);
				}

				completeNoteSequences.Add(cnsListA);
			}

			var pitch0up = new Pitch(pitClass.pitchname, pitClass.alteration, 5);

			// A modulating piece gets a C major signature, with dodecaphonic-first printing the
			// accidentals.
			if (!oneScale) {
				pitch0up = new Pitch(PitchName.C, 0, 5);
			}

			lilypond_score =
				"\\score {" +
				"\n" +
				"\n\\new GrandStaff { <<" +
				"\n\t" +
				"\n\t\\new Staff = \"up\" {" +
				"\n\t\t" +
				"\n\t\t\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n\t\t\\tempo \"" + tempo.marking + "\" 2 = " + tempo.bpm.ToString() +
				"\n\t\t \\omit BarNumber" +
				"\n\t\t\\set Timing.defaultBarType = \"\"" +
				"\n\t\t\\clef violin" +
				"\n\t\t\\time 1/8" +
				"\n\t\t\\override Staff.TimeSignature #'stencil = ##f " +
				"\n\t\t\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n\t \\override Beam.breakable = ##t" +
				"\n\t\\accidentalStyle dodecaphonic-first" +
				"\n\t";

			// Collects the bass staff's music while the treble is being written, so each bass note
			// is built in the same pass as its treble group.
			string white = String.Empty;

			// middleNote carries the previous position's voice 2 note for the repeated-note test.
			// lowerNote serves both as the swap temporary and as the last bass note, which the
			// clef test reads.
			CompleteNote middleNote = new CompleteNote();
			CompleteNote lowerNote = new CompleteNote();
			int trannto;
			bool lowerWasInBass;

			for (int i = 0; i < chords_number; i++)
			{
				trannto = UnityEngine.Random.Range (0, 2);

				for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
				{
					//	up
					if (higherPitch.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() >= 12) {
						// Only raises: a top voice an octave or more below higherPitch moves up by
						// distance / 12 octaves.
						int shift = (higherPitch.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber()) / 12;
						completeNoteSequences[i][0].content[j].octave += shift;
						completeNoteSequences[i][1].content[j].octave += shift;
						completeNoteSequences[i][2].content[j].octave += shift;
					}

					// The voice order cycles by position modulo 6. Position 0 leaves it; 1 swaps
					// voices 1 and 2; 2 swaps 0 and 1; 3 gives old 1, 2, 0; 4 gives old 2, 0, 1; 5
					// swaps 0 and 2. Six consecutive chords therefore use all six orders.
					if (j % 6 == 1) {
						lowerNote = completeNoteSequences [i] [1].content [j];
						completeNoteSequences [i] [1].content [j] = completeNoteSequences [i] [2].content [j];
						completeNoteSequences [i] [2].content [j] = lowerNote;
					}
					if (j % 6 == 2) {
						lowerNote = completeNoteSequences [i] [0].content [j];
						completeNoteSequences [i] [0].content [j] = completeNoteSequences [i] [1].content [j];
						completeNoteSequences [i] [1].content [j] = lowerNote;
					} else if (j % 6 == 3) {
						lowerNote = completeNoteSequences [i] [2].content [j];
						completeNoteSequences [i] [2].content [j] = completeNoteSequences [i] [0].content [j];
						completeNoteSequences [i] [0].content [j] = completeNoteSequences [i] [1].content [j];
						completeNoteSequences [i] [1].content [j] = lowerNote;
					} else if (j % 6 == 4) {
						lowerNote = completeNoteSequences [i] [2].content [j];
						completeNoteSequences [i] [2].content [j] = completeNoteSequences [i] [1].content [j];
						completeNoteSequences [i] [1].content [j] = completeNoteSequences [i] [0].content [j];
						completeNoteSequences [i] [0].content [j] = lowerNote;
					} else if (j % 6 == 5) {
						lowerNote = completeNoteSequences [i] [0].content [j];
						completeNoteSequences [i] [0].content [j] = completeNoteSequences [i] [2].content [j];
						completeNoteSequences [i] [2].content [j] = lowerNote;
					}

					// The full three-note group is written at a group's first position, or when
					// the previous position's last note (middleNote) differs in MIDI number from
					// this first note. Otherwise only voices 1 and 2 are written, so a repeated
					// note is not sounded twice.
					if (j == 0 || middleNote.ToMidiNoteNumber () != completeNoteSequences [i] [0].content [j].ToMidiNoteNumber ()) {
						// lowerWasInBass is taken from lowerNote as it stands here, after any swap
						// above has used it. A bass clef is inserted only when this flag is false
						// and the new lower note goes below 56; a violin clef is inserted whenever
						// the new note is above 55.
						lowerWasInBass = false;
						if (lowerNote.ToMidiNoteNumber() < 56) {
							lowerWasInBass = true;
						}

						// The first note carries a tenuto (--) and opens the beam; the two notes
						// after it inherit the eighth.
						lilypond_score +=
							" " + completeNoteSequences [i] [0].content [j].ToLilyPondString () + "8--[" +
							completeNoteSequences [i] [1].content [j].ToLilyPondString () + " " +
							completeNoteSequences [i] [2].content [j].ToLilyPondString () + "]";

						// The bass note is the first treble note an octave lower, and a second
						// octave lower if it would equal voice 1 or 2. For example, a first note
						// at MIDI 64 with voice 2 at 52 gives 52, which collides, so the bass
						// plays 40.
						lowerNote = completeNoteSequences [i] [0].content [j];
						lowerNote.octave += -1;

						if (lowerNote.ToMidiNoteNumber () == completeNoteSequences [i] [1].content [j].ToMidiNoteNumber () || lowerNote.ToMidiNoteNumber () == completeNoteSequences [i] [2].content [j].ToMidiNoteNumber ()) {
							lowerNote.octave += -1;
						}


						// The two thresholds meet between 55 and 56, so every bass note triggers
						// one of the tests. A bass clef is added only when the previous note was
						// not already low, and a violin clef whenever the note is 56 or above.
						if (!lowerWasInBass && lowerNote.ToMidiNoteNumber () < 56) {
							white += "\\clef bass\n";
						}
						if (lowerNote.ToMidiNoteNumber () > 55) {
							white += "\\clef violin\n";
						}

						// A dotted quarter equals the three treble eighths. At the group's last
						// chord the time is split into a quarter and an eighth, the eighth being
						// voice 2 an octave down.
						if (j != completeNoteSequences [i] [0].content.Count - 1)
							white = white +
							lowerNote.ToLilyPondString () + "4. ";
						else {
							white = white +
							lowerNote.ToLilyPondString () + "4 ";

							lowerNote = completeNoteSequences [i] [2].content [j];
							lowerNote.octave += -1;

							if (!lowerWasInBass && lowerNote.ToMidiNoteNumber () < 56) {
								white += "\\clef bass\n";
							}
							if (lowerNote.ToMidiNoteNumber () > 55) {
								white += "\\clef violin\n";
							}

							white = white +
							lowerNote.ToLilyPondString () + "8 ";
						}
					} else {
						// Same register flag as in the full branch, taken from lowerNote before it
						// is reassigned.
						lowerWasInBass = false;
						if (lowerNote.ToMidiNoteNumber() < 56) {
							lowerWasInBass = true;
						}

						// Only voices 1 and 2 are written, the first with a tenuto, because voice
						// 0 would repeat the note just played.
						lilypond_score +=
							" " + completeNoteSequences [i] [1].content [j].ToLilyPondString () + "8--[" +
							completeNoteSequences [i] [2].content [j].ToLilyPondString () + "]";

						// This bass note is a new CompleteNote built from voice 1's fields and
						// then lowered, with the same octave-collision rule as the full branch.
						lowerNote = new CompleteNote (completeNoteSequences [i] [1].content [j].pitchname, completeNoteSequences [i] [1].content [j].alteration, completeNoteSequences [i] [1].content [j].octave, completeNoteSequences [i] [1].content [j].duration);
						lowerNote.octave += -1;

						if (lowerNote.ToMidiNoteNumber () == completeNoteSequences [i] [1].content [j].ToMidiNoteNumber () || lowerNote.ToMidiNoteNumber () == completeNoteSequences [i] [2].content [j].ToMidiNoteNumber ()) {
							lowerNote.octave += -1;
						}


						if (!lowerWasInBass && lowerNote.ToMidiNoteNumber () < 56) {
							white += "\\clef bass\n";
						}
						if (lowerNote.ToMidiNoteNumber () > 55) {
							white += "\\clef violin\n";
						}

						// A quarter equals the two treble eighths. At the group's last chord it is
						// split into two eighths, the second being voice 2 an octave down.
						if (j != completeNoteSequences [i] [0].content.Count - 1)
							white = white +
							lowerNote.ToLilyPondString () + "4 ";
						else {
							white = white +
							lowerNote.ToLilyPondString () + "8 ";

							lowerNote = completeNoteSequences [i] [2].content [j];
							lowerNote.octave += -1;

							if (!lowerWasInBass && lowerNote.ToMidiNoteNumber () < 56) {
								white += "\\clef bass\n";
							}
							if (lowerNote.ToMidiNoteNumber () > 55) {
								white += "\\clef violin\n";
							}

							white = white +
							lowerNote.ToLilyPondString () + "8 ";
						}
					}

					// The last note written in this position becomes the reference for the next
					// position's repeated-note test.
					middleNote = completeNoteSequences [i] [2].content [j] ;

					// Both staves add an s8 spacer after the fermata, which keeps them the same
					// length at every group boundary.
					if (j == completeNoteSequences[i][0].content.Count - 1)
					{
						lilypond_score += "]\\fermata\ns8\n\\time 1/8\n\t";
						white += "\\fermata\ns8\n";
					}

					lilypond_score += "\n";
				}
			}

			// The bass staff opens in violin clef; white itself carries every clef change computed
			// above.
			lilypond_score +=
				"\n\\bar \"|.\"}" +
				"\n" +
				"\n\\new Staff = \"down\" {" +
				"\n" +
				"\n	\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n	\\clef violin" +
				"\n	\\override Staff.TimeSignature #'stencil = ##f " +
				"\n		\\key " + pitch0up.ToLilyPondString() + " \\major" +
				"\n	\\accidentalStyle dodecaphonic-first" +
				"\n	" + white +
"\n";

			lilypond_score +=
				"\n}" +
				"\n" +
				"\n>> }" +
				"\n" +
				"\n\\layout {\\context {" +
				"\n \\Score" +
				"\n \\omit BarNumber}}" +
				"\n\\midi { } }";

			lilypond = lilypond_opening + lilypond_score;

			Debug.Log (lilypond);
		}

		/// <summary>
		/// Writes two voices per staff on visible bars. At each chord position one voice holds a
		/// single long note while the other plays a short figure on the remaining two chord notes,
		/// and both fill the same time. Durations are drawn per position and shared with the bass
		/// staff, which may take them in reverse order within each group. LilyPond's completion
		/// engravers split notes that cross bar lines.
		/// </summary>
		void Contrappunto() {
			Pitch pitA = higherPitch;
			Pitch pitB = lowerPitch;

			// Integer upper bound is exclusive, so there are 3 to 5 groups, with chord lists drawn
			// from indices 10 to 19.
			int chords_number = UnityEngine.Random.Range (3, 6);

			DiatonicMatrixTwo matrix = new DiatonicMatrixTwo ();
			matrix.MatrixElementsOnlyInOctave ();

			List<int[]> chords = new List<int[]> ();

			switch (UnityEngine.Random.Range(0, 3))
			{
				case 0:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);
						chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 1:
					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);
						chords = matrix.ChordsList_BigToSmall(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;

				case 2:
					int start = UnityEngine.Random.Range(0, 2);

					for (int i = 0; i < chords_number; i++)
					{
						chords = matrix.ChordsList(matrix.possibleChordsNumber[UnityEngine.Random.Range(10, 20)], true);

						if ((i + start) % 2 == 0)
							chords = matrix.ChordsList_BigToSmall(chords);
						else
							chords = matrix.ChordsList_SmallToBig(chords);

						List<CompleteDegreeSequence> cdsListA = matrix.CompleteDegreeSequenceFromChordsList_Ordered_H(chords);

						completeDegreeSequences.Add(cdsListA);
					}
					break;
			}

			PitchClass pitClass = new PitchClass (true);

			List<PitchClass> pitClasses = new List<PitchClass>();

			// The same modulation scheme as Fibonacci: one key, or a new key per group with each
			// group's last chord respelt in the next.
			bool oneScale = UnityEngine.Random.value > 0.5f;

			for (int i = 0; i <= chords_number; i++) {

				if (i == 0 || oneScale)
					pitClasses.Add(pitClass);
				else {
					pitClass = new PitchClass(true);
					pitClasses.Add(pitClass);
				}
			}

			for (int i = 0; i < chords_number; i++)
			{
				List<CompleteNoteSequence> cnsListA = new List<CompleteNoteSequence>();

				for (int j = 0; j < 3; j++)
				{
					CompleteNoteSequence tempcNoteSeq = completeDegreeSequences[i][j].ToCompleteNoteSequence(Heptatonic.Mode.Major, pitClasses[i]);

					if (!oneScale)
					{
						tempcNoteSeq.content.RemoveAt(tempcNoteSeq.content.Count - 1);
						CompleteNote lastNote = completeDegreeSequences[i][j].content[completeDegreeSequences[i][j].content.Count - 1].ToCompleteNote(Heptatonic.Mode.Major, pitClasses[i + 1]);
						tempcNoteSeq.content.Add(lastNote);
					}
					cnsListA.Add(tempcNoteSeq);
				}

				completeNoteSequences.Add(cnsListA);
			}

			// The default is always replaced: VerySlow with probability 1/5, Slow 3/5 and Moderato
			// 1/5.
			Tempo tempo = new Tempo (TempoSpeed.VeryFast);

			switch (UnityEngine.Random.Range(0, 5)) {
			case 0:
				tempo = new Tempo(TempoSpeed.VerySlow);
				break;

			case 1:
			case 2:
			case 3:
				tempo = new Tempo(TempoSpeed.Slow);
				break;

			case 4:
				tempo = new Tempo(TempoSpeed.Moderato);
				break;
			}

			var pitch0up = new Pitch(pitClass.pitchname, pitClass.alteration, 5);

			// A modulating piece gets a C major signature, with dodecaphonic-first printing the
			// accidentals.
			if (!oneScale) {
				pitch0up = new Pitch(PitchName.C, 0, 5);
			}

			// Integer upper bound is exclusive, so the meter is 2/2, 3/2 or 4/2.
			int numero = UnityEngine.Random.Range (2, 5);


			// Unlike the other forms, this header keeps the time signature visible in numeric
			// style and leaves bar lines on.
			lilypond_score =
				"\\score {" +
				"\n" +
				"\n\\new GrandStaff { <<" +
				"\n\t" +
				"\n\t\\new Staff = \"up\" {" +
				"\n\t\t" +
				"\n\t\t\\set Staff.midiInstrument = #\"harpsichord\"" +
					"\n\t\t\\tempo \"" + tempo.marking + "\" 2 = " + tempo.bpm.ToString() +
				"\n\t\t\\clef violin" +
				"\n\t\t\\numericTimeSignature\n \\time " + numero.ToString() + "/2"+
				"\n\t\t\t\\key " + pitch0up.ToLilyPondString () + " \\major" +
				"\n\t\\accidentalStyle dodecaphonic-first" +
				"\n	";

			// Every chord position gets a LilyPond duration number of 2 to the power 0, 1 or 2,
			// that is 1, 2 or 4 (whole, half, quarter). The treble and the bass read the same
			// lists.
			List<List<int>> durations = new List<List<int>>();

			for (int i = 0; i < chords_number; i++)
			{

				List<int> ds = new List<int>();

				for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
				{
					int d = (int)Mathf.Pow(2, UnityEngine.Random.Range(0, 3));
					ds.Add (d);
				}
				durations.Add (ds);
			}

			// black becomes the upper voice (\voiceOne) and white the lower voice (\voiceTwo) of
			// the current staff.
			string black = String.Empty;
			string white = String.Empty;

			for (int i = 0; i < chords_number; i++)
			{
				for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
				{
					//	up
					if (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() >= 12) {
						int shift = (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber()) / 12;
						completeNoteSequences[i][0].content[j].octave += shift;
						completeNoteSequences[i][1].content[j].octave += shift;
						completeNoteSequences[i][2].content[j].octave += shift;
					}
					else if (pitA.ToMidiNoteNumber() - completeNoteSequences[i][0].content[j].ToMidiNoteNumber() < 0){
						int shift = (completeNoteSequences[i][0].content[j].ToMidiNoteNumber() - pitA.ToMidiNoteNumber()) / 12 + 1;
						completeNoteSequences[i][0].content[j].octave -= shift;
						completeNoteSequences[i][1].content[j].octave -= shift;
						completeNoteSequences[i][2].content[j].octave -= shift;
					}
				
					
					// A coin flip decides which voice holds the long note at this position: the
					// lower voice (white, voice 2) or the upper voice (black, voice 0).
					bool tupleOnDownVoice = UnityEngine.Random.value > 0.5f;

					if (tupleOnDownVoice) {
						// Integer division halves the duration number, doubling the length: 4
						// gives 2, 2 gives 1, and 1 gives 0, which is turned into \breve later.
						// The long note always lasts twice the base value d.
						white += completeNoteSequences[i][2].content[j].ToLilyPondString() +
							(durations[i][j]/2).ToString() + " ";
						
						// casual swaps which of the two remaining chord notes starts the figure.
						bool casual = UnityEngine.Random.value > 0.5f;

							CompleteNote tuned0 = completeNoteSequences [i] [0].content [j];
							CompleteNote tuned1 = completeNoteSequences [i] [1].content [j];

							if (casual) {
								tuned0 = completeNoteSequences [i] [1].content [j];
								tuned1 = completeNoteSequences [i] [0].content [j];
							}

						// Eight outcomes, with 0 and 1 sharing the even pattern. Every pattern
						// lasts two base values: d+d, d.+2d, 2d+d., 2d+d+2d, d+2d+2d, 2d+2d+d, and
						// four 2d. For example, with d = 4 pattern 2 writes a dotted quarter and
						// an eighth, filling the half note of the long voice.
						switch (UnityEngine.Random.Range (0, 8)) {
						case 0:
						case 1:
							black +=
								tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + " ";
							break;
						
						case 2:
							black +=
								tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + ". " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
							break;
						
						case 3:
							black +=
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + ". ";
							break;
						
						case 4:
							black += tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
							break;
						
						case 5:
							black +=
								tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
							break;
						
						case 6:
							black +=
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " ";
							break;
						
						case 7:
							black +=
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
							break;
						}

					} else {

						// The mirror case: voice 0 holds the long note in the upper voice, while
						// voices 1 and 2 form the figure in the lower voice.
						black +=
							completeNoteSequences [i] [0].content [j].ToLilyPondString () +
							(durations [i] [j]/2).ToString() + " " ;

						bool casual = UnityEngine.Random.value > 0.5f;

						CompleteNote tuned0 = completeNoteSequences [i] [1].content [j];
						CompleteNote tuned1 = completeNoteSequences [i] [2].content [j];
						
						if (casual) {
							tuned0 = completeNoteSequences [i] [2].content [j];
							tuned1 = completeNoteSequences [i] [1].content [j];
						}
						
						// The same seven patterns, each filling two base values, written into the
						// lower voice.
						switch (UnityEngine.Random.Range (0, 8)) {
						case 0:
						case 1:
							white +=
								tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + " ";
							break;
						
						case 2:
							white +=
								tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + ". " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
							break;
						
						case 3:
							white +=
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + ". ";
							break;
						
						case 4:
							white += tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
							break;
						
						case 5:
							white +=
								tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
							break;
						
						case 6:
							white +=
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " ";
							break;
						
						case 7:
							white +=
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
								tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
							break;
						}


					}

					// Both voices mark the end of each group with a fermata on their last note.
					if (j == completeNoteSequences[i][0].content.Count - 1)
					{
						black += "\\fermata ";
						white += "\\fermata ";
					}
				}
			}

			// Every 0 character in the text is replaced, which turns the zero duration produced by
			// d = 1 into a breve. This relies on 0 appearing nowhere else in the voice strings.
			black = Regex.Replace (black, "0", "\\breve");
			white = Regex.Replace (white, "0", "\\breve");

			// Both voices swap the plain note-head and rest engravers for completion engravers,
			// which split a note or rest crossing a bar line into tied parts. This is needed
			// because the random durations are not fitted to the numero/2 bars.
			lilypond_score += "\n<<\n\\new Voice = \"prima\" \\with {\n  \\remove \"Note_heads_engraver\"\n  \\consists \"Completion_heads_engraver\"\n  \\remove \"Rest_engraver\"\n  \\consists \"Completion_rest_engraver\"\n}\n{ \\voiceOne " + black + " }\n\\new Voice= \"seconda\" \\with {\n  \\remove \"Note_heads_engraver\"\n  \\consists \"Completion_heads_engraver\"\n  \\remove \"Rest_engraver\"\n  \\consists \"Completion_rest_engraver\"\n}\n{ \\voiceTwo " + white + " }\n>>\n";

			// Both strings are cleared so the bass staff's voices start empty.
			black = string.Empty;
			white = string.Empty;

			// The bass staff sets clef, key and accidental style. Its meter comes from the shared
			// score timing set in the treble header.
			lilypond_score +=
				"\n\\bar \"|.\"}" +
				"\n" +
				"\n\\new Staff = \"down\" {" +
				"\n" +
				"\n	\\set Staff.midiInstrument = #\"harpsichord\"" +
				"\n	\\clef bass" +
				"\t\\key " + pitch0up.ToLilyPondString () + " \\major" +
				"\n	\\accidentalStyle dodecaphonic-first" +
				"\n	";




				// With reparto, each group's duration list is reversed in place by swapping
				// position n with count − 1 − n for n below count / 2. For example, with 5 chords
				// 0↔4 and 1↔3 swap and 2 stays. The group total is unchanged, so both staves still
				// end each group together.
				bool reparto = UnityEngine.Random.value > 0.5f;

				if (reparto) {
					for (int m = 0; m < chords_number; m++) {
						for (int n = 0; n < (completeNoteSequences [m] [0].content.Count / 2); n++) {
							int temp = durations [m] [n];
							durations [m] [n] = durations [m] [completeNoteSequences [m] [0].content.Count - 1 - n];
							durations [m] [completeNoteSequences [m] [0].content.Count - 1 - n] = temp;
						}
					}
				}
			

			// The bass pass repeats the voice choice, figure order and pattern with fresh random
			// draws, using the possibly reversed durations.
			for (int i = 0; i < chords_number; i++)
			{
				for (int j = 0; j < completeNoteSequences[i][0].content.Count; j++)
				{
					//	down
					if (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber() >= 12) {
						// Lowers the chord by distance / 12 octaves when its bottom voice is an
						// octave or more above pitB.
						int shift = (completeNoteSequences[i][2].content[j].ToMidiNoteNumber() - pitB.ToMidiNoteNumber()) / 12;
						completeNoteSequences[i][0].content[j].octave -= shift;
						completeNoteSequences[i][1].content[j].octave -= shift;
						completeNoteSequences[i][2].content[j].octave -= shift;
					}

						// As in the treble, a coin flip chooses whether the lower (white) or upper
						// (black) bass voice holds the long note.
						bool tupleOnDownVoice = UnityEngine.Random.value > 0.5f;

						if (tupleOnDownVoice) {

							white +=
								completeNoteSequences [i] [2].content [j].ToLilyPondString () +
								(durations [i] [j]/2).ToString() + " "
								;

							bool casual = UnityEngine.Random.value > 0.5f;
							CompleteNote tuned0 = completeNoteSequences [i] [0].content [j];
							CompleteNote tuned1 = completeNoteSequences [i] [1].content [j];

							if (casual) {
								tuned0 = completeNoteSequences [i] [1].content [j];
								tuned1 = completeNoteSequences [i] [0].content [j];
							}

							// The same seven rhythm patterns as the treble, each filling twice the
							// base value, drawn again for the bass.
							switch (UnityEngine.Random.Range (0, 8)) {
							case 0:
							case 1:
								black +=
									tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + " ";
								break;
							
							case 2:
								black +=
									tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + ". " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
								break;
							
							case 3:
								black +=
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + ". ";
								break;
							
							case 4:
								black += tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
								break;
							
							case 5:
								black +=
									tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
								break;
							
							case 6:
								black +=
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " ";
								break;
							
							case 7:
								black +=
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
								break;
							}

						} else 
						{
							black +=	
								completeNoteSequences [i] [0].content [j].ToLilyPondString () +
								(durations [i] [j]/2).ToString() + " "
								;

							bool casual = UnityEngine.Random.value > 0.5f;

							CompleteNote tuned0 = completeNoteSequences [i] [1].content [j];
							CompleteNote tuned1 = completeNoteSequences [i] [2].content [j];

							if (casual) {
								tuned0 = completeNoteSequences [i] [2].content [j];
								tuned1 = completeNoteSequences [i] [1].content [j];
							}

							// The lower-voice patterns for the case where the upper bass voice
							// holds the long note.
							switch (UnityEngine.Random.Range (0, 8)) {
							case 0:
							case 1:
								white +=
									tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + " ";
								break;
							
							case 2:
								white +=
									tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + ". " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
								break;
							
							case 3:
								white +=
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + ". ";
								break;
							
							case 4:
								white += tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
								break;
							
							case 5:
								white +=
									tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
								break;
							
							case 6:
								white +=
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned0.ToLilyPondString () + (durations [i] [j]).ToString () + " ";
								break;
							
							case 7:
								white +=
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned0.ToLilyPondString () + (2*durations [i] [j]).ToString () + " " +
									tuned1.ToLilyPondString () + (2*durations [i] [j]).ToString () + " ";
								break;
							}
						}

						// Fermatas on both bass voices at the end of every group, as in the
						// treble.
						if (j == completeNoteSequences[i][0].content.Count - 1)
						{
							black += "\\fermata ";
							white += "\\fermata ";
						}

				}
			}

			// Again converts the zero durations from d = 1 into breves for the bass voices.
			black = Regex.Replace (black, "0", "\\breve");
			white = Regex.Replace (white, "0", "\\breve");

			// The bass voices get the same completion engravers as the treble, so their notes also
			// split at bar lines.
			lilypond_score += "\n<<\n\\new Voice = \"terza\" \\with {\n  \\remove \"Note_heads_engraver\"\n  \\consists \"Completion_heads_engraver\"\n  \\remove \"Rest_engraver\"\n  \\consists \"Completion_rest_engraver\"\n}\n{ \\voiceOne " + black + " }\n\\new Voice= \"quarta\" \\with {\n  \\remove \"Note_heads_engraver\"\n  \\consists \"Completion_heads_engraver\"\n  \\remove \"Rest_engraver\"\n  \\consists \"Completion_rest_engraver\"\n}\n{ \\voiceTwo " + white + " }\n>>\n";

			// The layout block is left empty, so, unlike the other forms, bar numbers are not
			// hidden.
			lilypond_score +=
				"\n}" +
				"\n" +
				"\n>> }" +
				"\n" +
				"\n\\layout {}" +
				"\n\\midi { } }";

			// Prepends the header only now that both staves and the closing blocks are in place.
			lilypond = lilypond_opening + lilypond_score;

			// Logs the whole document to the Unity console.
			Debug.Log (lilypond);
		}
    }
}
