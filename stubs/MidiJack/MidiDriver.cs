// Stand-in for MidiJack.MidiDriver
namespace MidiJack
{
    public class MidiDriver
    {
        public delegate void KnobDelegate(MidiChannel channel, int knobNumber, float knobValue);
        public delegate void NoteOnDelegate(MidiChannel channel, int note, float velocity);
    }
}
