/*
 * Serves as the main window's data context and holds two InstrumentViewModel instances, one for
 * AudioStarPro and one for TympStarPro, both created in the constructor.
 */
namespace GalvoTorSample
{
    using ValbeLia.PublicInterface;

    public class MainWindowViewModel
    {
        public MainWindowViewModel()
        {
            this.AudioStarProViewModel = new InstrumentViewModel(IxtadorInstruments.AudioStarPro);
            this.TympStarProViewModel = new InstrumentViewModel(IxtadorInstruments.TympStarPro);
        }

        public InstrumentViewModel AudioStarProViewModel { get; set; }
        public InstrumentViewModel TympStarProViewModel { get; set; }
    }
}
