/*
 * Button that, when clicked, hands itself to the linked MidiSelectionUI's OnDeviceClick, carrying
 * its IN/OUT setting, label, image and connected flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MidiSelectionUIDeviceButton : MonoBehaviour
{
    public enum Device
    {
        IN,
        OUT
    }

    public MidiSelectionUI midiSelectionUI;
    public Device device;
    public Text text;
    public Image image;
    public bool connected;

    public void OnClick()
    {
        midiSelectionUI.OnDeviceClick(this);
    }
}
