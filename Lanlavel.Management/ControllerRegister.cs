/*
 * Holds one global player index and a flag: RegisterController overwrites the stored index until
 * LockRegistration sets the flag, after which the index stays fixed; before any registration
 * GetPlayerIndex returns the enum default.
 */
using Microsoft.Xna.Framework;

namespace Lanlavel.Management
{
    public static class ControllerRegister
    {
        private static PlayerIndex _playerIndex;
        private static bool _isPlayerRegistered;

        public static void RegisterController(PlayerIndex playerIndex)
        {
            if (!_isPlayerRegistered)
            {
                _playerIndex = playerIndex;
            }
        }

        public static bool IsPlayerRegistered()
        {
            return _isPlayerRegistered;
        }

        public static PlayerIndex GetPlayerIndex()
        {
            return _playerIndex;
        }

        public static void LockRegistration()
        {
            _isPlayerRegistered = true;
        }
    }
}
