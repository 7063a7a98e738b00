/*
 * A prompt request: Data selects the prompt, and null Data shows nothing; MainMessage and the two
 * button texts are what the toast displays.
 */
using System;

namespace Evritra.Voice.VoiceViewModel.Model
{
    public class ChangeViewEventArgs : EventArgs
    {
        public object Data { get; set; }

        public string MainMessage { get; set; }

        public string Title { get; set; }

        public string YesBtn_Text { get; set; }

        public string NoBtn_Text { get; set; }
    }
}
