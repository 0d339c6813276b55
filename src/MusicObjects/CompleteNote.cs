/*
 * Represents a pitch that carries a Duration, and converts it to a scale degree. Transposition and
 * naming work on a temporary Pitch built from the inherited fields. ToCompleteDegree searches
 * candidate degrees by converting each one back with CompleteDegree.ToCompleteNote and comparing
 * the results.
 */
namespace MusicObjects{
    public class CompleteNote : Pitch{

        public Duration duration;

        /// <summary>
        /// The base constructor already receives these values, and the assignments below set the
        /// inherited fields again.
        /// </summary>
        public CompleteNote(PitchName p, float a, int o, Duration d) : base(p, a, o){
            pitchname = p;
            alteration = a;
            octave = o;
            duration = d;
        }

        /// <summary>
        /// Default note: C with no alteration in octave 5, with a 4/4 duration.
        /// </summary>
        public CompleteNote(){
            pitchname = PitchName.C;
            alteration = 0;
            octave = 5;
            duration = new Duration(4, 4);
        }

        /// <summary>
        /// Only the pitch moves. A copy is transposed and its three pitch fields are written back,
        /// so the duration stays as it is.
        /// </summary>
        public void CompleteNoteTranspose(Interval interval){
            Pitch tmpPitch = new Pitch(pitchname, alteration, octave);
            tmpPitch.PitchTranspose(interval);
            this.pitchname = tmpPitch.pitchname;
            this.alteration = tmpPitch.alteration;
            this.octave = tmpPitch.octave;
        }

        public string GetName(){
            Pitch tmpPitch = new Pitch(pitchname, alteration, octave);
            // For example, a duration of 1/4 gives the pitch name followed by "[1/4]".
            string complNoteString = tmpPitch.GetPitchName() + "[" + duration.numerator + "/" + duration.denominator + "]";
            return complNoteString;
        }

        public CompleteDegree ToCompleteDegree(Heptatonic.Mode mode, PitchClass tonic){
            CompleteDegree tempDegree = new CompleteDegree(DegreeName.I, octave, duration);
            // The 99/99 duration is a sentinel that remains only when no candidate matches.
            CompleteDegree result = new CompleteDegree(DegreeName.I, octave, new Duration(99,99)); //will be over ridden as long as there is a match
            CompleteNote inNote = new CompleteNote(pitchname, alteration, octave, duration);

            //the octave increments by 1 allow the degree to match the input note in various octaves
            for(int o = octave-1; o <= octave+1; o++){
                // Checks 3 octaves × 7 degrees = 21 candidates. A later match overwrites an
                // earlier one, so the match with the highest octave, then the highest degree, is
                // returned.
                for(int d = 0; d < 7; d++){ //the d < 7 is in reference to DegreeName: 0-6

                    tempDegree = new CompleteDegree((DegreeName)d, o, duration);

                    // Both the MIDI number and the alteration must agree, so an enharmonic
                    // spelling with a different alteration is rejected.
                    if(tempDegree.ToCompleteNote(mode, tonic).ToMidiNoteNumber() == inNote.ToMidiNoteNumber() &&
                    tempDegree.ToCompleteNote(mode, tonic).alteration == inNote.alteration ) {
                        result = tempDegree;

                    }
                }
            }

            if(result.duration.numerator == 99){
                UnityEngine.Debug.Log("<color=red>#MusicObjects.Pitch.ToCompleteDegree: No CompleteDegree could be found!!</color>");
            }

            return result;
        }

    }
}
