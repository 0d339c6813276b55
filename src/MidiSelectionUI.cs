using UnityEngine;
using UnityEngine.UI;

public class MidiSelectionUI : MonoBehaviour
{
    /// <summary>
    /// Shared handler of every device button: flips the clicked device's connection.
    /// </summary>
    public void OnDeviceClick(MidiSelectionUIDeviceButton button)
    {
        button.connected = !button.connected;
        button.image.color = button.connected ? Color.green : Color.red;
        Debug.Log(string.Format("{0} device \"{1}\" {2}", button.device, button.text.text, button.connected ? "connected" : "disconnected"));
    }
}
