/*
 * Holds the player's energy as a static value shared across scenes. Setting it clamps values below
 * zero to 0. It raises OnEnergyChange with the old and new values only when the stored value
 * changes; setting -5 while at 0 leaves 0 and raises nothing.
 */
using UnityEngine;

public static class EnergyManager {
    public delegate void HandleEnergyChange(int oldEnergy, int newEnergy);
    public static event HandleEnergyChange OnEnergyChange;

    private static int _playerEnergy = 0;
    public static int playerEnergy
    {
        set
        {
            int oldEnergy = _playerEnergy;
            _playerEnergy = value;
            if (_playerEnergy < 0)
            {
                _playerEnergy = 0;
            }

            if (oldEnergy !=  _playerEnergy && OnEnergyChange != null)
            {
                OnEnergyChange(oldEnergy, _playerEnergy);
            }
        }
        get
        {
            return _playerEnergy;
        }
    }

}
