/*
 * Registers the default button sound from the constant table with the shared resource holder when
 * the module awakes, then loads every held resource synchronously.
 */
using Qarth;

namespace SydaTia.Game
{
    public class CommonResModule : AbstractModule
    {
        public CommonResModule() : base() { }

        protected override void OnComAwake()
        {
            HolderCommondAudio();
            TSingleton<ResHolder>.S.loader.LoadSync();
        }

        private void HolderCommondAudio()
        {
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, string.Empty));
        }
    }
}
