/*
 * Models the building blocks of generated music: a random tempo marking with a beats-per-minute
 * value, durations and metres, seven-note modes, intervals, scale degrees, chords, pitch classes
 * and pitches. Modes are stored as per-degree semitone offsets from the major scale, and
 * Heptatonic's majorsums and majorsteps tables are indexed by letter or degree index throughout
 * the interval and transposition arithmetic. Degrees, alone or with an octave and a duration, are
 * resolved against a mode and a tonic into pitch classes or notes, and DegreeChord builds its
 * voicings by transposing a root degree. Interval measures two pitch classes, pitches or degrees
 * into a signed number and a quality, and PitchClass and Pitch apply such an interval back.
 * Pitches end up as text names, LilyPond note strings or MIDI note numbers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MusicObjects
{
    /// <summary>
    /// Holds a marking and a bpm that the constructor draws once from UnityEngine.Random for the
    /// requested speed.
    /// </summary>
    public class Tempo
    {
        /// <summary>
        /// Takes one of three shapes: a double1 entry alone, a single entry alone, or a single
        /// entry with a double2 entry appended. The double2 entries carry their own leading space
        /// or comma, so the concatenation reads as one phrase.
        /// </summary>
        public string marking;
        /// <summary>
        /// Drawn with the int overload of Random.Range, whose upper bound is exclusive, so the
        /// ranges by speed are 24 to 40, 40 to 60, 60 to 90, 109 to 156 and 140 to 199.
        /// Neighbouring speeds share 40, 60 and the 140 to 156 band, and 91 to 108 belongs to no
        /// speed.
        /// </summary>
        public int bpm;

        /// <summary>
        /// The switch fills the three vocabularies for the given speed, then the second switch
        /// picks a marking shape. A TempoSpeed value outside these five cases leaves bpm at 0 and
        /// all three lists empty, so the final pick indexes an empty list and throws.
        /// </summary>
        public Tempo(TempoSpeed speed)
        {
            //All random stuff is done here to be controlled
            List<string> single = new List<string>();
            List<string> double1 = new List<string>();
            List<string> double2 = new List<string>();

            switch (speed)
            {
                case TempoSpeed.VerySlow:
                    bpm = Random.Range(24, 41);

                    double1 = new List<string>
                    {
                        "Come immobile", "Quasi senza tempo", "Come inerte", "Ghiacciato", "Fermo", "Immobile",
                        "Astratto", "Lontano", "Lontanissimo", "Inerte", "Rigido", "Adagio assai",
                        "Lento assai", "Grave assai", "Molto lento", "Adagio molto", "Trascendentale",
                        "Concettuale", "Evanescente", "Estatico", "Religioso", "Sofferto",
                        "Impenetrabile", "Inviolabile", "Inaccessibile", "Teoretico", "Pesante",
                    };

                    single = new List<string>
                    {   "Adagissimo", "Larghissimo", "Lentissimo", "Grave",
                    };

                    // An entry listed twice in one list, such as " sofferto" here, is twice as
                    // likely to be drawn as the others.
                    double2 = new List<string>
                    {
                        " solenne", " mesto", " sofferto", " astratto", " e lontano", " glaciale", " algido", " e rigido", " altero", " luminoso", " sognante",
                   " immobile",       " possibile", " incerto", " inerte", " sofferto", " religioso", " estatico", " trascendentale", " meditativo",
                        ", eterno", ", etereo", ", teoretico", ", come immobile", ", come da lontano", ", come senza tempo", ", quasi senza tempo", ", cerimoniale",
                    };
                    break;
                case TempoSpeed.Slow:
                    bpm = Random.Range(40, 61);

                    double1 = new List<string>
                    {
                         "Calmo", "Quieto", "Tranquillo", "Disteso", "Placido", "Affettuoso", "Affettuosamente", "Teorico", "Astratto",
                         "Teoretico", "Didattico",
                    };

                    single = new List<string>
                    {
                         "Largo", "Lento", "Adagio",
                    };

                    double2 = new List<string>
                    {
                       " solenne", " mesto", " rigido", " sofferto", " astratto", " e lontano", " glaciale", " algido", " altero", " luminoso", " sognante",
                       " a piacere", " cerimoniale", " tranquillo", " ma incerto", " placido", " astratto"
                    };
                    break;
                case TempoSpeed.Moderato:
                    bpm = Random.Range(60, 91);
                    double1 = new List<string>
                    {
                        "Moderato", "Dolce", "Dolcissimo", "Tenuto", "Instabile", "Volubile", "Scherzoso", "Astratto", "Con fantasia", "Estroso",
                    };

                    single = new List<string>
                    {
                         "Andante", "Andantino", "Adagietto"
                    };

                    double2 = new List<string>
                    {
                         " dolce", " maestoso", " amabile", " instabile e teso", " nervoso", " giocoso", " scherzoso", " volubile", " estroso", " astratto"
                        , " fantasioso",
                    };
                    break;
                case TempoSpeed.Fast:
                    bpm = Random.Range(109, 157);

                    double1 = new List<string>
                    {
                        "Con moto", "Con brio", "Con moto", "Nervoso", "Instabile", "Inquieto", "Irrequieto", "Preciso"              
                    };

                    single = new List<string>
                    {
                         "Veloce", "Allegro", "Animato", "Agitato"
                    };

                    double2 = new List<string>
                    {
                         " con moto", " e nervoso", " e vivace", ", nitido", " ma preciso", " ed esuberante", " ed energico",
                         " con brio", " un poco confuso", " ma astratto", " sognante", ", assorto"
                    };
                    break;
                case TempoSpeed.VeryFast:
                    bpm = Random.Range(140, 200);

                    double1 = new List<string>
                    {
                        "Con grande virtuosismo", "Deciso", "Estremo", "Evanescente", "In un unico respiro", 
                        "Trascendentale", "Volando", "Abbagliante", "Nitido", "Veloce molto", "Presto molto", "Allegro molto", "Rapido molto",
                        "Veloce assai", "Presto assai", "Allegro assai", "Rapido assai", "Floreale", "Cangiante", "Liquido"
                    };

                    single = new List<string>
                    {
                        "Prestissimo", "Velocissimo", "Rapidissimo", "Allegrissimo", "Presto"
                    };

                    double2 = new List<string>
                    {
                        " ma preciso", " ed esuberante", " ed energico", " e rigoroso", " possibile",
                        " evanescente", " e leggero", " leggero", " trasparente", " intenso"
                    };
                    break;
            }

            // Random.Range(1, 4) yields 1, 2 or 3 with equal chance, so each marking shape comes
            // up about a third of the time whatever the list sizes; within a shape every list
            // entry is equally likely.
            switch (Random.Range(1, 4))
            {
                case 1:
                    marking = double1[Random.Range(0, double1.Count)];
                    break;
                case 2:
                    marking = single[Random.Range(0, single.Count)];
                    break;
                case 3:
                    // This is the only shape that joins two lists; double1 entries are never
                    // combined with anything.
                    marking = single[Random.Range(0, single.Count)] + double2[Random.Range(0, double2.Count)];
                    break;
            }
        }
    }

    /// <summary>
    /// Stores a duration as an unreduced fraction, so 2/4 and 1/2 stay distinct field values while
    /// giving the same Get_Float result.
    /// </summary>
    public class Duration
    {
        public int numerator;
        public int denominator;

        public Duration(int n, int d)
        {
            numerator = n;
            denominator = d;
        }

        public float Get_Float()
        {
            // The numerator is cast to float, so 3/4 gives 0.75 rather than 0, and a zero
            // denominator gives infinity or NaN instead of throwing.
            return (float)numerator / denominator;
        }
    }

    /// <summary>
    /// Adds a simple flag to Duration's numerator and denominator.
    /// </summary>
    public class Metre : Duration
    {
        public bool simple;

        /// <summary>
        /// A request for compound (s false) is only kept when n divides by 3: Metre(6, 8, false)
        /// keeps simple false, while Metre(4, 4, false) turns it to true. A request for simple is
        /// always kept, so Metre(6, 8, true) stays simple. Since 0 % 3 is 0, a zero numerator also
        /// keeps a compound request.
        /// </summary>
        public Metre(int n, int d, bool s) : base(n, d)
        {
            numerator = n;
            denominator = d;

            if (!s && n % 3 != 0)
            {
                simple = true;
            }
            else
            {
                simple = s;
            }               
        }
    }

    /// <summary>
    /// Describes a seven-note mode as semitone offsets from the major scale: the height of degree i
    /// above the tonic is majorsums[i] + modedeviations[i], which is what Interval.Semitones
    /// computes. Callers also build a Major instance just to read the shared tables.
    /// </summary>
    public class Heptatonic
    {
        /// <summary>
        /// Seven entries, one per degree counted from the tonic. The first entry is 0 in every
        /// mode, so the tonic itself never moves. Stays null if the constructor receives an int
        /// cast to Mode that names no member.
        /// </summary>
        public int[] modedeviations;
        public enum Mode
        {
            Lydian,
            Major,
            Mixolydian,
            Dorian,
            Minor,
            Phrygian,
            Locrian,
            Acoustic,
            MajorMinor,
            HalfDiminished,
            Altered,
            MelodicMinorAscending,
            DorianAlteredSecond,
            LydianAugmuented,
            NeapolitanMajor,
            MajorLocrian,
            Persian,
            Enigmatic,
            Theoretical1,
            PhrygianDominant,
            HarmonicMajor,
            DoubleHarmonic,
            Theoretical2,
            LydianDiminished,
            UkrainianDorian,
            HarmonicMinor,
            NeapolitanMinor,
            Theoretical3,
            Theoretical4,
            HungarianGipsy
        }
        public Mode chosenmode;
        /// <summary>
        /// Semitones from each major-scale degree to the next, wrapping from the seventh back to
        /// the tonic, so they add up to 12. PitchClassTranspose indexes them by letter to count the
        /// natural semitones crossed between letters.
        /// </summary>
        public int[] majorsteps = new int[] { 2, 2, 1, 2, 2, 2, 1 };
        /// <summary>
        /// Running totals of majorsteps: majorsums[i] is the height of major-scale degree i above
        /// the tonic, e.g. index 4 is 7. Interval and PitchClass use it as the major or perfect
        /// reference size for each interval number.
        /// </summary>
        public int[] majorsums = new int[] { 0, 2, 4, 5, 7, 9, 11 };

        /// <summary>
        /// Each named Mode has its own case and a seven-entry array. For Dorian, the entries at
        /// index 2 and 6 are -1, so those degrees sit at 4 - 1 = 3 and 11 - 1 = 10 semitones above
        /// the tonic.
        /// </summary>
        public Heptatonic(Mode mode)
        {
            switch (mode)
            {
                case Mode.Lydian:
                    modedeviations = new int[] { 0, 0, 0, 1, 0, 0, 0 };
                    break;

                case Mode.Major:
                    modedeviations = new int[7];
                    break;

                case Mode.Mixolydian:
                    modedeviations = new int[] { 0, 0, 0, 0, 0, 0, - 1 };
                    break;

                case Mode.Dorian:
                    modedeviations = new int[] { 0, 0, -1, 0, 0, 0, -1 };
                    break;

                case Mode.Minor:
                    modedeviations = new int[] { 0, 0, -1, 0, 0, -1, -1 };
                    break;

                case Mode.Phrygian:
                    modedeviations = new int[] { 0, -1, -1, 0, 0, -1, -1 };
                    break;

                case Mode.Locrian:
                    modedeviations = new int[] { 0, -1, -1, 0, -1, -1, -1 };
                    break;

                case Mode.Acoustic:
                    modedeviations = new int[] { 0, 0, 0, 1, 0, 0, -1 };
                    break;

                case Mode.MajorMinor:
                    modedeviations = new int[] { 0, 0, 0, 0, 0, -1, -1 };
                    break;

                case Mode.HalfDiminished:
                    modedeviations = new int[] { 0, 0, -1, 0, -1, -1, -1 };
                    break;

                case Mode.Altered:
                    modedeviations = new int[] { 0, -1, -1, -1, -1, -1, -1 };
                    break;

                case Mode.MelodicMinorAscending:
                    modedeviations = new int[] { 0, 0, -1, 0, 0, 0, 0 };
                    break;

                case Mode.DorianAlteredSecond:
                    modedeviations = new int[] { 0, -1, -1, 0, 0, 0, -1 };
                    break;

                case Mode.LydianAugmuented:
                    modedeviations = new int[] { 0, 0, 0, 1, 1, 0, 0 };
                    break;

                case Mode.NeapolitanMajor:
                    modedeviations = new int[] { 0, -1, -1, 0, 0, 0, 0 };
                    break;

                case Mode.MajorLocrian:
                    modedeviations = new int[] { 0, 0, 0, 0, -1, -1, -1 };
                    break;

                case Mode.Persian:
                    modedeviations = new int[] { 0, -1, 0, 0, -1, -1, 0 };
                    break;

                case Mode.Enigmatic:
                    modedeviations = new int[] { 0, -1, 0, 1, 1, 1, 0 };
                    break;

                case Mode.Theoretical1:
                    modedeviations = new int[] { 0, -1, 0, 0, -1, -1, -1 };
                    break;

                case Mode.PhrygianDominant:
                    modedeviations = new int[] { 0, -1, 0, 0, 0, -1, -1 };
                    break;

                case Mode.HarmonicMajor:
                    modedeviations = new int[] { 0, 0, 0, 0, 0, -1, 0 };
                    break;

                case Mode.DoubleHarmonic:
                    modedeviations = new int[] { 0, -1, 0, 0, 0, -1, 0 };
                    break;

                case Mode.Theoretical2:
                    modedeviations = new int[] { 0, 0, -1, 1, 1, 0, 0 };
                    break;

                case Mode.LydianDiminished:
                    modedeviations = new int[] { 0, 0, -1, 1, 0, 0, 0 };
                    break;

                case Mode.UkrainianDorian:
                    modedeviations = new int[] { 0, 0, -1, 1, 0, 0, -1 };
                    break;

                case Mode.HarmonicMinor:
                    modedeviations = new int[] { 0, 0, -1, 0, 0, -1, 0 };
                    break;

                case Mode.NeapolitanMinor:
                    modedeviations = new int[] { 0, -1, -1, 0, 0, -1, 0 };
                    break;

                case Mode.Theoretical3:
                    modedeviations = new int[] { 0, -1, -1, 0, -1, -1, 0 };
                    break;

                case Mode.Theoretical4:
                    modedeviations = new int[] { 0, -1, -1, -1, -1, -1, 0 };
                    break;

                case Mode.HungarianGipsy:
                    modedeviations = new int[] { 0, 0, -1, 1, 0, -1, 0 };
                    break;
            }
        }
    }

    public class Consonance
    {
        public Consonance()
        {

        }
    }

    /// <summary>
    /// number counts letters inclusively, as interval names do: 3 moves two degrees up, -2 moves
    /// one down, and 0, 1 and -1 leave the degree where it is in the Transpose methods.
    /// </summary>
    public class Step
    {
        public int number;

        public Step(int n)
        {
            number = n;
        }
    }

    /// <summary>
    /// number is signed, negative meaning downward, and quality is the semitone difference from the
    /// major or perfect interval of the same number. So 0 is major or perfect, and -1 is minor for
    /// seconds, thirds, sixths and sevenths but diminished for unisons, fourths and fifths. The
    /// Get...Interval methods overwrite both fields in place through Measure.
    /// </summary>
    public class Interval : Step
    {
        public int quality;

        public Interval(int n, int q) : base(n)
        {
            number = n;
            quality = q;
        }

        /// <summary>
        /// Up from pc1 to pc2 within one octave, so pc1.PitchClassTranspose(this) gives pc2.
        /// </summary>
        public void GetPitchClassInterval(PitchClass pc1, PitchClass pc2)
        {
            Heptatonic major = new Heptatonic(Heptatonic.Mode.Major);
            int p1 = (int)pc1.pitchname, p2 = (int)pc2.pitchname;
            // Letter indexes go straight into majorsums, and when pc2's index is below pc1's the
            // target is lifted 12 semitones, so the result always goes upward from a unison to a
            // seventh. Indexes 2 and 0 with equal alterations give steps (0 - 2 + 7) % 7 = 5 and
            // semitones 0 + 12 - 4 = 8, which Measure turns into number 6, quality -1, a Minor
            // Sixth. Equal letters always give a unison, e.g. quality -1 when pc2 is one semitone
            // lower. The alteration difference is truncated to int.
            Measure((p2 - p1 + 7) % 7, major.majorsums[p2] + (p2 < p1 ? 12 : 0) - major.majorsums[p1] + (int)(pc2.alteration - pc1.alteration));
        }

        public void GetPitchInterval(Pitch p1, Pitch p2)
        {
            // Letter steps come from letter index plus seven per octave, and semitones from the
            // MIDI numbers, so compound size and direction are kept; a lower p2 gives a negative
            // number. The same letter and alteration one octave up gives steps 7 and semitones 12,
            // so number 8 with quality 0.
            Measure((int)p2.pitchname + p2.octave * 7 - (int)p1.pitchname - p1.octave * 7, p2.ToMidiNoteNumber() - p1.ToMidiNoteNumber());
        }

        /// <summary>
        /// Up from d1 to d2 within one octave, in h's mode.
        /// </summary>
        public void GetDegreeInterval(Degree d1, Degree d2, Heptatonic h)
        {
            // Works like GetPitchClassInterval but takes each degree's height from h, so the
            // mode's deviations decide the quality. In Minor, index 0 up to index 2 gives steps 2
            // and semitones 3 - 0 = 3, then number 3 with quality 3 - 4 = -1, a Minor Third.
            Measure((d2.degreename - d1.degreename + 7) % 7, Semitones(d2.degreename, h) + (d2.degreename < d1.degreename ? 12 : 0) - Semitones(d1.degreename, h));
        }

        public void GetExtendedDegreeInterval(ExtendedDegree d1, ExtendedDegree d2, Heptatonic h)
        {
            // Steps come from ToInt and semitones add 12 per octave to each degree's height in h,
            // so compound and downward intervals are kept. Index 0 in octave 4 up to index 0 in
            // octave 5 gives steps 7 and semitones 12, number 8 with quality 0.
            Measure(d2.ToInt() - d1.ToInt(), d2.octave * 12 + Semitones(d2.degreename, h) - d1.octave * 12 - Semitones(d1.degreename, h));
        }

        /// <summary>
        /// Height in semitones of degree d above the tonic in h's mode; h.modedeviations must be
        /// set, as it is for every named Mode.
        /// </summary>
        static int Semitones(DegreeName d, Heptatonic h)
        {
            return h.majorsums[(int)d] + h.modedeviations[(int)d];
        }

        /// <summary>
        /// Sets number and quality from the signed letter steps and semitones from the first note
        /// to the second: a second down (steps -1, semitones -1) is a Minor Second, (-2, -1).
        /// </summary>
        void Measure(int steps, int semitones)
        {
            // Sign and size are handled apart, so a downward interval gets the same quality as its
            // upward mirror; steps of 0 count as upward, giving a unison.
            int direction = steps < 0 ? -1 : 1;
            steps *= direction;
            number = direction * (steps + 1);
            // steps / 7 takes off whole octaves and steps % 7 picks the major or perfect reference
            // size. A tenth upward with steps 9 and semitones 16 gives number 10 and quality 16 -
            // 12 - 4 = 0, a major tenth.
            quality = direction * semitones - 12 * (steps / 7) - new Heptatonic(Heptatonic.Mode.Major).majorsums[steps % 7];
        }

        /// <summary>
        /// Changes only number; quality already excludes whole octaves in Measure, so it still
        /// describes the same kind of interval after the reduction.
        /// </summary>
        public void ReduceToSimple()
        {
            // Takes whole octaves off the letter steps, |number| - 1: 9 becomes 2, 14 becomes 7, 8
            // becomes 1, and a negative number stays negative.
            number = (number - System.Math.Sign(number)) % 7 + System.Math.Sign(number);
        }

        /// <summary>
        /// Only the direction sign flips and quality is left alone: a Major Third up (3, 0) becomes
        /// a Major Third down (-3, 0), the form PitchClassTranspose and PitchTranspose use for
        /// downward moves.
        /// </summary>
        public void Invert()
        {
            number = -number;
        }

        /// <summary>
        /// Builds "quality number" text, so (6, -1) gives "Minor Sixth"; a quality outside the
        /// ranges below reads "Unknown".
        /// </summary>
        public string GetName()
        {
            int n = 0;
            string s = string.Empty;
            // Folds compound numbers onto 1 to 7, so 8 reads as Unison and 10 as Third. For a
            // number of 0 or below, n also ends up 0 or below, no number case matches, and only
            // the quality word is returned.
            n = (number - 1) % 7 + 1;
            //quality
            if (n == 1 || n == 4 || n == 5)
            {
                //perfect, augmented or dimished
                switch (quality)
                {
                    case -2:
                        s = "Doubly Diminished";
                        break;
                    case -1:
                        s = "Diminished";
                        break;
                    case 0:
                        s = "Perfect";
                        break;
                    case 1:
                        s = "Augmented";
                        break;
                    case 2:
                        s = "Doubly Augmented";
                        break;
                    default:
                        s = "Unknown";
                        break;
                }
            }
            else
            {
                // These numbers measure from a major reference, so one semitone below is Minor and
                // two below Diminished, one step further than for the perfect numbers above.
                switch (quality)
                {
                    case -3:
                        s = "Doubly Diminished";
                        break;
                    case -2:
                        s = "Diminished";
                        break;
                    case -1:
                        s = "Minor";
                        break;
                    case 0:
                        s = "Major";
                        break;
                    case 1:
                        s = "Augmented";
                        break;
                    case 2:
                        s = "Doubly Augmented";
                        break;
                    default:
                        s = "Unknown";
                        break;

                }
            }

            //number
            switch (n)
            {
                case 1:
                    s += " Unison";
                    break;
                case 2:
                    s += " Second";
                    break;
                case 3:
                    s += " Third";
                    break;
                case 4:
                    s += " Fourth";
                    break;
                case 5:
                    s += " Fifth";
                    break;
                case 6:
                    s += " Sixth";
                    break;
                case 7:
                    s += " Seventh";
                    break;
            }

            return s;
        }
    }

    /// <summary>
    /// A degree without octave; degreename is used as an int index 0 to 6 in the modular arithmetic
    /// and table lookups below.
    /// </summary>
    public class Degree
    {
        public DegreeName degreename;

        public Degree(DegreeName d)
        {
            degreename = d;
        }

        /// <summary>
        /// Wraps modulo 7 with no octave to track.
        /// </summary>
        public void Transpose(Step step)
        {
            if (step.number != 0)
            {
                if (step.number > 0)
                {
                    // Upward, Step(n) adds n - 1 letters: index 5 with Step(4) gives (5 + 3) % 7 =
                    // 1.
                    degreename = (DegreeName)(((int)degreename + step.number - 1) % 7);
                }
                else
                {
                    // Downward the move is n + 1 letters; 148 is that 1 plus 147, a multiple of 7
                    // that keeps the sum non-negative before % 7 for any number from -148 upward.
                    // Index 0 with Step(-2) gives 146 % 7 = 6.
                    degreename = (DegreeName)(((int)degreename + step.number + 148) % 7);
                }
            }
        }

        /// <summary>
        /// The letter is the tonic's letter moved by the degree index, and the alteration is the
        /// accidental that the major scale on the tonic's natural letter has at this degree, plus
        /// the tonic's own alteration, plus the mode's deviation for the degree.
        /// </summary>
        public PitchClass ToPitchClass(Heptatonic.Mode mode, PitchClass tonic)
        {
            Heptatonic scale = new Heptatonic(mode);
            float a = 0;

            // Gives the sharp or flat each natural-letter major scale carries at this degree, e.g.
            // a flat on F's fourth and sharps on D's third and seventh; C and any letter with no
            // entry for this degree stay at 0.
            switch (tonic.pitchname)
            {
                case PitchName.F:
                    switch (degreename)
                    {
                        case DegreeName.IV: a = -1;
                            break;
                    }
                    break;

                case PitchName.G:
                    switch (degreename)
                    {
                        case DegreeName.VII: a = 1;
                            break;
                    }
                    break;

                case PitchName.D:
                    switch (degreename)
                    {
                        case DegreeName.III: a = 1;
                            break;
                        case DegreeName.VII: a = 1;
                            break;
                    }
                    break;

                case PitchName.A:
                    switch (degreename)
                    {
                        case DegreeName.III: a = 1;
                            break;
                        case DegreeName.VI: a = 1;
                            break;
                        case DegreeName.VII: a = 1;
                            break;
                    }
                    break;

                case PitchName.E:
                    switch (degreename)
                    {
                        case DegreeName.II: a = 1;
                            break;
                        case DegreeName.III: a = 1;
                            break;
                        case DegreeName.VI: a = 1;
                            break;
                        case DegreeName.VII: a = 1;
                            break;
                    }
                    break;

                case PitchName.B:
                    switch (degreename)
                    {
                        case DegreeName.II: a = 1;
                            break;
                        case DegreeName.III: a = 1;
                            break;
                        case DegreeName.V: a = 1;
                            break;
                        case DegreeName.VI: a = 1;
                            break;
                        case DegreeName.VII: a = 1;
                            break;
                    }
                    break;
            }

            // The tonic's alteration is truncated and added to every degree alike, so a sharp or
            // flat tonic shifts its whole scale. D natural, degree index 2, Minor: the switch
            // gives 1 and the deviation -1 brings it to 0, a natural note.
            a += (int)System.Math.Truncate(tonic.alteration) + scale.modedeviations[(int)degreename];

            // The letter index wraps modulo 7 and no octave is kept here, unlike
            // CompleteDegree.ToCompleteNote.
            PitchClass pc = new PitchClass((PitchName)(((int)tonic.pitchname + (int)degreename) % 7), a);

            return pc;
        }
    }

    /// <summary>
    /// ToInt gives a degree and octave one linear index, so degree 0 of the next octave directly
    /// follows degree 6.
    /// </summary>
    public class ExtendedDegree : Degree
    {
        public int octave;

        public ExtendedDegree(DegreeName d, int o) : base(d)
        {
            degreename = d;
            octave = o;
        }

        /// <summary>
        /// Hides rather than overrides Degree.Transpose, so it runs only through an
        /// ExtendedDegree-typed reference; through a Degree reference the base version runs and
        /// octave stays unchanged.
        /// </summary>
        public void Transpose(Step step)
        {
            if (step.number != 0)
            {
                if (step.number > 0)
                {
                    // Upward, the target index t = index + n - 1 carries t / 7 octaves once it
                    // passes 6: index 5 with Step(5) gives t = 9, one octave up and degree 2.
                    if ((int)degreename + step.number - 1 > 6)
                    {
                        octave += ((int)degreename + step.number - 1) / 7;
                    }
                    // The octave above must be worked out from the old degreename, before this
                    // line overwrites it.
                    degreename = (DegreeName)(((int)degreename + step.number - 1) % 7);
                }
                else
                {
                    if ((int)degreename + step.number + 1 < 0)
                    {
                        // Floors the 0-based target index by 7; C# integer division truncates toward
                        // zero, so 6 is taken off first. (int)degreename 0 with Step(-2) gives index
                        // -1, so octave falls by 1 and the degree becomes 6; Step(-8) gives -7, one
                        // octave down.
                        octave += ((int)degreename + step.number - 5) / 7;
                    }
                    degreename = (DegreeName)(((int)degreename + step.number + 148) % 7);
                }
            }
        }

        /// <summary>
        /// Returns a moved copy and leaves this one unchanged; ed is typed ExtendedDegree, so the
        /// octave-tracking Transpose runs. Realize depends on this to build every chord tone from
        /// the same e[0].
        /// </summary>
        public ExtendedDegree Transposed(Step step)
        {
            ExtendedDegree ed = new ExtendedDegree(degreename, octave);
            ed.Transpose(step);

            return ed;
        }

        /// <summary>
        /// Index 3 in octave 2 gives 3 + 14 = 17; differences of ToInt are the signed letter steps
        /// that GetExtendedDegreeInterval measures.
        /// </summary>
        public int ToInt()
        {
            int n = (int)degreename + octave * 7;
            return n;
        }
    }

    public class ExtendedDegreeSequence
    {
        public List<ExtendedDegree> content;

        public ExtendedDegreeSequence()
        {
            content = new List<ExtendedDegree>();
        }
    }

    /// <summary>
    /// Adds a Duration, which ToCompleteNote hands to the note it builds.
    /// </summary>
    public class CompleteDegree : ExtendedDegree
    {
        public Duration duration;

        public CompleteDegree(DegreeName d, int o, Duration du) : base(d, o)
        {
            degreename = d;
            octave = o;
            duration = du;
        }

        /// <summary>
        /// Resolves letter and alteration exactly as Degree.ToPitchClass does, but keeps the
        /// alteration as an int and also works out the note's octave.
        /// </summary>
        public CompleteNote ToCompleteNote(Heptatonic.Mode mode, PitchClass tonic)
        {
            Heptatonic scale = new Heptatonic(mode);
            int a = 0;

            switch (tonic.pitchname)
            {
                case PitchName.F:
                    switch (degreename)
                    {
                        case DegreeName.IV:
                            a = -1;
                            break;
                    }
                    break;

                case PitchName.G:
                    switch (degreename)
                    {
                        case DegreeName.VII:
                            a = 1;
                            break;
                    }
                    break;

                case PitchName.D:
                    switch (degreename)
                    {
                        case DegreeName.III:
                            a = 1;
                            break;
                        case DegreeName.VII:
                            a = 1;
                            break;
                    }
                    break;

                case PitchName.A:
                    switch (degreename)
                    {
                        case DegreeName.III:
                            a = 1;
                            break;
                        case DegreeName.VI:
                            a = 1;
                            break;
                        case DegreeName.VII:
                            a = 1;
                            break;
                    }
                    break;

                case PitchName.E:
                    switch (degreename)
                    {
                        case DegreeName.II:
                            a = 1;
                            break;
                        case DegreeName.III:
                            a = 1;
                            break;
                        case DegreeName.VI:
                            a = 1;
                            break;
                        case DegreeName.VII:
                            a = 1;
                            break;
                    }
                    break;

                case PitchName.B:
                    switch (degreename)
                    {
                        case DegreeName.II:
                            a = 1;
                            break;
                        case DegreeName.III:
                            a = 1;
                            break;
                        case DegreeName.V:
                            a = 1;
                            break;
                        case DegreeName.VI:
                            a = 1;
                            break;
                        case DegreeName.VII:
                            a = 1;
                            break;
                    }
                    break;
            }

            a += (int)System.Math.Truncate(tonic.alteration) + scale.modedeviations[(int)degreename];
            int o = octave;
            // Raises the octave when the letter wraps past index 6: tonic index 4 with degree
            // index 3 lands on letter index 0 one octave up. The octave boundary therefore follows
            // the letter index, not the tonic.
            if ((int)degreename + (int)tonic.pitchname > 6)
            {
                o++;
            }
            // pc is built only for its wrapped letter; a goes to the note directly.
            PitchClass pc = new PitchClass((PitchName)(((int)tonic.pitchname + (int)degreename) % 7), a);
            CompleteNote cn = new CompleteNote(pc.pitchname, a, o, duration);

            return cn;
        }
    }

    public class CompleteDegreeSequence
    {
        public List<CompleteDegree> content;

        public CompleteDegreeSequence()
        {
            content = new List<CompleteDegree>();
        }

        /// <summary>
        /// Resolves each degree in order, with the same steps as CompleteDegree.ToCompleteNote,
        /// into a new sequence of the same length; an empty content gives an empty sequence.
        /// </summary>
        public CompleteNoteSequence ToCompleteNoteSequence(Heptatonic.Mode mode, PitchClass tonic)
        {
            CompleteNoteSequence ns = new CompleteNoteSequence();

            for (int i = 0; i < content.Count; i++)
            {
                Heptatonic scale = new Heptatonic(mode);
                float a = 0;

                switch (tonic.pitchname)
                {
                    case PitchName.F:
                        switch (content[i].degreename)
                        {
                            case DegreeName.IV:
                                a = -1;
                                break;
                        }
                        break;

                    case PitchName.G:
                        switch (content[i].degreename)
                        {
                            case DegreeName.VII:
                                a = 1;
                                break;
                        }
                        break;

                    case PitchName.D:
                        switch (content[i].degreename)
                        {
                            case DegreeName.III:
                                a = 1;
                                break;
                            case DegreeName.VII:
                                a = 1;
                                break;
                        }
                        break;

                    case PitchName.A:
                        switch (content[i].degreename)
                        {
                            case DegreeName.III:
                                a = 1;
                                break;
                            case DegreeName.VI:
                                a = 1;
                                break;
                            case DegreeName.VII:
                                a = 1;
                                break;
                        }
                        break;

                    case PitchName.E:
                        switch (content[i].degreename)
                        {
                            case DegreeName.II:
                                a = 1;
                                break;
                            case DegreeName.III:
                                a = 1;
                                break;
                            case DegreeName.VI:
                                a = 1;
                                break;
                            case DegreeName.VII:
                                a = 1;
                                break;
                        }
                        break;

                    case PitchName.B:
                        switch (content[i].degreename)
                        {
                            case DegreeName.II:
                                a = 1;
                                break;
                            case DegreeName.III:
                                a = 1;
                                break;
                            case DegreeName.V:
                                a = 1;
                                break;
                            case DegreeName.VI:
                                a = 1;
                                break;
                            case DegreeName.VII:
                                a = 1;
                                break;
                        }
                        break;
                }

                a += (int)System.Math.Truncate(tonic.alteration) + scale.modedeviations[(int)content[i].degreename];
                int o = content[i].octave;
                // Same octave carry as ToCompleteNote: a letter that wraps past index 6 moves to
                // the next octave.
                if ((int)content[i].degreename + (int)tonic.pitchname > 6)
                {
                    o++;
                }

                PitchClass pc = new PitchClass((PitchName)(((int)tonic.pitchname + (int)content[i].degreename) % 7), a);
                CompleteNote cn = new CompleteNote(pc.pitchname, a, o, content[i].duration);

                ns.content.Add(cn);
            }

            return ns;
        }
    }

    /// <summary>
    /// A chord given as a root degree and a voicing from HenarmonicChord; Realize spells its tones
    /// as ExtendedDegrees.
    /// </summary>
    public class DegreeChord
    {
        public enum HenarmonicChord
        {
            TriadRootPosition,
            TriadFirstInversion,
            TriadSecondInversion,
            SeventhRootPosition,
            SeventhFirstInversion,
            SeventhSecondInversion,
            SeventhThirdInversion,
            SuspendedRootPosition,
            SuspendedFirstInversion,
            SuspendedSecondInversion

        }

        public Degree root;
        public HenarmonicChord chord;

        public DegreeChord(Degree r, HenarmonicChord c)
        {
            root = r;
            chord = c;
        }

        /// <summary>
        /// The root at rootoctave always comes first, and every other tone is a Transposed copy of
        /// it, upward for positive steps and downward for negative ones, so list order is not pitch
        /// order. Triads and suspended chords give three entries, sevenths four.
        /// </summary>
        public List<ExtendedDegree> Realize(int rootoctave)
        {
            List<ExtendedDegree> e = new List<ExtendedDegree>();

            switch (chord)
            {
                case HenarmonicChord.TriadRootPosition:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(3)));
                    e.Add(e[0].Transposed(new Step(5)));
                    break;

                // Root index 0 in octave 4: Step(-4) gives index 4 in octave 3 and Step(-6) index
                // 2 in octave 3, so the third lies lowest and the root sits on top.
                case HenarmonicChord.TriadFirstInversion:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(-4)));
                    e.Add(e[0].Transposed(new Step(-6)));
                    break;

                case HenarmonicChord.TriadSecondInversion:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(-4)));
                    e.Add(e[0].Transposed(new Step(3)));
                    break;

                case HenarmonicChord.SeventhRootPosition:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(3)));
                    e.Add(e[0].Transposed(new Step(5)));
                    e.Add(e[0].Transposed(new Step(7)));
                    break;

                // Step(-6), the third an octave down, is the lowest tone; the fifth and seventh
                // follow below the root.
                case HenarmonicChord.SeventhFirstInversion:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(-6)));
                    e.Add(e[0].Transposed(new Step(-4)));
                    e.Add(e[0].Transposed(new Step(-2)));
                    break;

                case HenarmonicChord.SeventhSecondInversion:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(-4)));
                    e.Add(e[0].Transposed(new Step(-2)));
                    e.Add(e[0].Transposed(new Step(3)));
                    break;

                // Step(-2), the seventh just below the root, is the lowest tone; third and fifth
                // are stacked above the root.
                case HenarmonicChord.SeventhThirdInversion:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(-2)));
                    e.Add(e[0].Transposed(new Step(3)));
                    e.Add(e[0].Transposed(new Step(5)));
                    break;

                case HenarmonicChord.SuspendedRootPosition:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(2)));
                    e.Add(e[0].Transposed(new Step(5)));
                    break;

                // Step(-7) is the second an octave down, below the fifth at Step(-4), so the
                // second is the lowest tone.
                case HenarmonicChord.SuspendedFirstInversion:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(-4)));
                    e.Add(e[0].Transposed(new Step(-7)));
                    break;

                case HenarmonicChord.SuspendedSecondInversion:
                    e.Add(new ExtendedDegree(root.degreename, rootoctave));
                    e.Add(e[0].Transposed(new Step(-4)));
                    e.Add(e[0].Transposed(new Step(2)));
                    break;

            }
            return e;
        }
    }

    /// <summary>
    /// A letter plus a signed alteration in semitones, +1 per sharp and -1 per flat, with no
    /// octave. alteration is a float, but naming and the arithmetic elsewhere truncate it to int.
    /// </summary>
    public class PitchClass
    {
        public PitchName pitchname;
        public float alteration;

        public PitchClass(PitchName p, float a)
        {
            pitchname = p;
            alteration = a;
        }

        /// <summary>
        /// Random.Range(1, 8) gives 1 to 7, so each letter is equally likely; the alterations also
        /// come from int ranges with exclusive upper ends.
        /// </summary>
        public PitchClass(bool diatonic)
        {
            switch (Random.Range(1, 8))
            {
                case 1:
                    pitchname = PitchName.C;
                    break;
                case 2:
                    pitchname = PitchName.D;
                    break;
                case 3:
                    pitchname = PitchName.E;
                    break;
                case 4:
                    pitchname = PitchName.F;
                    break;
                case 5:
                    pitchname = PitchName.G;
                    break;
                case 6:
                    pitchname = PitchName.A;
                    break;
                case 7:
                    pitchname = PitchName.B;
                    break;
            }

            if (diatonic == false)
            {
                alteration = Random.Range(-1, 2);
            }
            else
            {
                // With diatonic true, the choices are the major keys needing at most seven sharps
                // or flats: C may be flat, natural or sharp, F natural or sharp, and every other
                // letter flat or natural.
                if (pitchname == PitchName.C)
                {
                    alteration = Random.Range(-1, 2);
                }
                else if (pitchname == PitchName.F)
                {
                    alteration = Random.Range(0, 2);
                }
                else
                {
                    alteration = Random.Range(-1, 1);
                }
            }
        }

        public PitchClass()
        {
            pitchname = PitchName.C;
            alteration = 0;
        }

        /// <summary>
        /// Moves the letter by the interval number, then corrects the alteration by the gap between
        /// the wanted size (major or perfect size plus quality) and the natural semitones counted
        /// in a between the old and new letters. A number of 0 changes nothing.
        /// </summary>
        public void PitchClassTranspose(Interval interval)
        {
            Heptatonic major = new Heptatonic(Heptatonic.Mode.Major);
            int a = 0;

            if (interval.number > 0)
            {
                // Index 2 up a Major third (3, 0): majorsteps[2] = 1 and majorsteps[3] = 2 give a
                // = 3, the major third is 4, so the alteration rises by 4 - 3 + 0 = 1. Compound
                // numbers count only (number - 1) % 7 letters, since octaves do not change a pitch
                // class.
                for (int i = 0; i < (interval.number - 1) % 7; i++)
                {
                    a += major.majorsteps[((int)pitchname + i) % 7];
                }

                pitchname = (PitchName)(((int)pitchname + (interval.number - 1)) % 7);
                alteration += major.majorsums[(interval.number - 1) % 7] - a + interval.quality;
            }

            else if (interval.number < 0)
            {
                // Walks letters downward, adding the step that ends on each letter, so a counts
                // the natural semitones spanned. For E down a Major third (-3, 0), E to D adds 2
                // and D to C adds 2, so a is 4, the result is C, and the alteration is unchanged.
                // The step below a letter is at index letter - 1, taken as + 6 so C reads B to C.
                for (int i = 0; i > (interval.number + 1) % 7; i--)
                {
                    a += major.majorsteps[((int)pitchname + i + 6) % 7];
                }

                // (1 + number) % 7 is 0 to -6 in C#, and adding 7 keeps the sum non-negative
                // before the last % 7: index 0 down a third (-3) lands on (0 + 5) % 7 = 5.
                pitchname = (PitchName)(((int)pitchname + (7 + (1 + interval.number) % 7)) % 7);
                // Downward the roles flip: natural span minus wanted size minus quality. Down an
                // octave (-8) the loop runs zero times, a stays 0, and the alteration changes only
                // by -quality.
                alteration += a - major.majorsums[System.Math.Abs(interval.number + 1) % 7] - interval.quality;
            }
        }

        /// <summary>
        /// Appends one # per whole sharp or one b per whole flat to the letter's enum name;
        /// alteration is truncated, so 0.5 adds nothing.
        /// </summary>
        public string GetPitchClassName()
        {
            string s = pitchname.ToString();

            if ((int)alteration > 0)
            {
                for (int i = 0; i < (int)alteration; i++)
                {
                    s = s + "#";
                }
            }
            else if ((int)alteration < 0)
            {
                for (int i = (int)alteration; i < 0; i++)
                {
                    s = s + "b";
                }
            }

            return s;
        }
    }

    /// <summary>
    /// Adds an octave number; ToMidiNoteNumber puts the C at MIDI 60 in octave 5, and the octave
    /// changes where the letter index wraps between 6 and 0.
    /// </summary>
    public class Pitch : PitchClass
    {
        public int octave;

        public Pitch(PitchName p, float a, int o) : base(p, a)
        {
            pitchname = p;
            alteration = a;
            octave = o;
        }

        /// <summary>
        /// C in octave 5, which ToMidiNoteNumber turns into 60.
        /// </summary>
        public Pitch()
        {
            pitchname = PitchName.C;
            alteration = 0;
            octave = 5;
        }

        /// <summary>
        /// The octave is worked out from the current letter before PitchClassTranspose changes it,
        /// so these two steps must stay in this order.
        /// </summary>
        public void PitchTranspose(Interval interval)
        {
            int a = 0;
            // a is the carry when the simple letter move crosses the boundary between index 6 and
            // index 0, upward here or downward below.
            if (interval.number > 0 && (int)pitchname + (interval.number - 1) % 7 > 6)
            {
                a += 1;
            }

            else if (interval.number < 0 && (int)pitchname + (interval.number + 1) % 7 < 0)
            {
                // Index 0 in octave 5 down a second (-2): 0 + (-1) is below 0, so a is -1 and (-2
                // + 1) / 7 is 0, which leaves octave 4 with letter index 6.
                a -= 1;
            }

            // The letter moves by |number| - 1 steps, so whole octaves are counted from that: A up
            // a tenth (10) adds the carry 1 plus 9 / 7 = 1, two octaves up to C, and C up a
            // seventh (7) stays in its octave.
            octave += a + (interval.number - System.Math.Sign(interval.number)) / 7;
            PitchClassTranspose(interval);
        }

        /// <summary>
        /// Same text as GetPitchClassName with the octave appended, e.g. C with alteration -1 in
        /// octave 5 gives "Cb5".
        /// </summary>
        public string GetPitchName()
        {
            string s = pitchname.ToString();

            if ((int)alteration > 0)
            {
                for (int i = 0; i < (int)alteration; i++)
                {
                    s = s + "#";
                }
            }
            else if ((int)alteration < 0)
            {
                for (int i = (int)alteration; i < 0; i++)
                {
                    s = s + "b";
                }
            }

            s += octave.ToString();

            return s;
        }

        /// <summary>
        /// Writes a LilyPond absolute-mode note: lowercase letter, is or es per sharp or flat, then
        /// one ' per octave above 4 or one , per octave below, so C in octave 5 gives c',
        /// LilyPond's middle C. A truncated alteration beyond two sharps or flats gets no suffix.
        /// The trailing space lets results be joined directly.
        /// </summary>
        public string ToLilyPondString()
        {
            string s = pitchname.ToString().ToLower();


            switch ((int)alteration)
            {
                case 1:
                    s += "is";
                    break;
                case 2:
                    s += "isis";
                    break;
                case -1:
                    s += "es";
                    break;
                case -2:
                    s += "eses";
                    break;
                default:
                    break;
            }

            if (octave > 4)
            {
                for (int i = 0; i < octave - 4; i++)
                {
                    s += "'";
                }
            }
            if (octave < 4)
            {
                for (int i = 0; i < 4 - octave; i++)
                {
                    s += ",";
                }
            }

            s += " ";

            return s;
        }

        /// <summary>
        /// Starts from the letter's number in octave 5, where C is 60, adds the truncated
        /// alteration, then 12 per octave away from 5. A in octave 4 gives 69 - 12 = 57, and B
        /// sharp in octave 5 gives 72, the same as C in octave 6.
        /// </summary>
        public int ToMidiNoteNumber()
        {
            int n = 0;

            switch (pitchname)
            {
                case PitchName.C:
                    n = 60;
                    break;
                case PitchName.D:
                    n = 62;
                    break;
                case PitchName.E:
                    n = 64;
                    break;
                case PitchName.F:
                    n = 65;
                    break;
                case PitchName.G:
                    n = 67;
                    break;
                case PitchName.A:
                    n = 69;
                    break;
                case PitchName.B:
                    n = 71;
                    break;
            }

            n += (int)System.Math.Truncate(alteration);

            if (octave > 5)
            {
                for (int i = 0; i < octave - 5; i++)
                {
                    n += 12;
                }
            }
            if (octave < 5)
            {
                for (int i = 0; i < 5 - octave; i++)
                {
                    n -= 12;
                }
            }

            // An out-of-range result is only logged, not clamped, and is still returned: C in
            // octave -1 gives 60 - 72 = -12.
            if (n < 0 | n > 127)
            {
                Debug.Log($"<color=orange>#MusicObejcts.Pitch.ToMidiNoteNumber:</color> MIDI note number <color=red>{n}</color> is out of range!");
            }

            return n;
        }
    }

}
