/*
 * Holds an ordered list of CompleteNote values. It finds the highest and lowest pitch by MIDI
 * number and shifts every note by whole octaves.
 */
using System.Collections.Generic;
namespace MusicObjects{
    public class CompleteNoteSequence  {
        /// <summary>
        /// The constructor sets this to an empty list.
        /// </summary>
        public List<CompleteNote> content;

        public CompleteNoteSequence(){
            content = new List<CompleteNote>();
        }


        /// <summary>
        /// Returns a new Pitch copy, not a list element. An empty list yields a default Pitch().
        /// The comparison is strict, so on ties the earliest note wins.
        /// </summary>
        public Pitch FindHighestPitch(){
            Pitch tempPitch = new Pitch();

            for (int i = 0; i < content.Count; i++){ 
                Pitch p = new Pitch(content[i].pitchname, content[i].alteration, content[i].octave);
                
                if(i == 0){ //create base note
                        tempPitch = new Pitch(content[0].pitchname, content[0].alteration, content[0].octave);
                }else {
                    if(tempPitch.ToMidiNoteNumber() < p.ToMidiNoteNumber())
                        tempPitch = p;
                }
            }
            return tempPitch;
        }

        /// <summary>
        /// Mirrors FindHighestPitch with the comparison reversed.
        /// </summary>
        public Pitch FindLowestPitch(){
            Pitch tempPitch = new Pitch();

            for (int i = 0; i < content.Count; i++){ 
                Pitch p = new Pitch(content[i].pitchname, content[i].alteration, content[i].octave);
                
                if(i == 0){ //create base note
                        tempPitch = new Pitch(content[0].pitchname, content[0].alteration, content[0].octave);
                }else {
                    if(tempPitch.ToMidiNoteNumber() > p.ToMidiNoteNumber())
                        tempPitch = p;
                }
            }
            return tempPitch;
        }

        
        /// <summary>
        /// Edits each note in place. For example, a modifier of -1 turns C5 into C4, and alteration
        /// and duration are untouched.
        /// </summary>
        public void OctaveChanger(int modifier){    
            for(int i = 0; i < content.Count; i++){
                content[i].octave += modifier;
            }
        }

    }
}
