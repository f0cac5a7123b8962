/*
 * Declares a one-method contract that takes the words to speak as a single string.
 */
namespace SolnoVel.GOWidgets
{
    public interface ISpeaker
    {
        void Speak(string words);
    }
}
