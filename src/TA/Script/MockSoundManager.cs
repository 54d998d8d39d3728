/*
 * Implements ISoundManager with a PlaySound that ignores its argument and plays nothing.
 */
using SELRABEX.Common.DataStructures;
using Core;

namespace TA.Script
{
    public class MockSoundManager : ISoundManager
    {
        public void PlaySound(ISound sound) { }
    }
}
