// Stand-in for the MIDI player component: it keeps the MIDI data and whether it plays, and logs it.
using UnityEngine;

public class MidiSeqKaraokeScript : MonoBehaviour
{
    public byte[] Midi { get; private set; }
    public bool Playing { get; private set; }

    public void Initialize(byte[] midi, AudioClip first, AudioClip second)
    {
        Midi = midi;
        Debug.Log($"MIDI player: {midi.Length} bytes loaded");
    }

    public void Play(bool loop)
    {
        Playing = true;
        Debug.Log("MIDI player: playing");
    }

    public void Stop()
    {
        Playing = false;
        Debug.Log("MIDI player: stopped");
    }
}
