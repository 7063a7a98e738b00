using System;
using Evritra.Voice.DataModels.UI;

namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// The view-model side of the main window: hands each hint on to whatever shows it.
    /// </summary>
    public class ViewModelManager
    {
        private static readonly ViewModelManager _instance = new ViewModelManager();

        public event Action<HintRowItem> HintChanged;

        public static ViewModelManager Instance
        {
            get { return _instance; }
        }

        public void WindowHintChanged(HintRowItem hintRow)
        {
            HintChanged?.Invoke(hintRow);
        }
    }
}
