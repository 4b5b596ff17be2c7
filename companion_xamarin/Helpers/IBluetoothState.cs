/*
 * Contract to query and switch the Bluetooth on/off state, plus AddChangeLocalBdAddr.
 */
namespace companion_xamarin.Helpers
{
    public interface IBluetoothState
    {
        bool IsBluetoothOn();
        bool IsBluetoothOff();
        bool TurnBluetoothOn();
        bool TurnBluetoothOff();
        void AddChangeLocalBdAddr();
    }
}
