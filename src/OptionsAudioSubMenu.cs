/*
 * Binds three NGUI sliders to the master, music and effect volumes held by GameStateManager. Start
 * copies the stored volumes into the sliders. Each change handler writes its slider back to the
 * state, updates its percentage label and then calls the base class's OnValueChanged.
 */
using UnityEngine;

/// <summary>
/// Class that handles audio levels in audio sub menu of options panel.
/// </summary>
public class OptionsAudioSubMenu : OptionsSubMenu {

    public UISlider masterSlider;
    public UISlider musicSlider;
    public UISlider effectSlider;
    public UILabel masterPercentageLabel;
    public UILabel musicPercentageLabel;
    public UILabel effectPercentageLabel;
	
    void Start()
    {
        GameStateManager gameState = GameStateManager.Instance;
        // Without a state instance the sliders keep their scene values.
        if (gameState != null)
        {
            masterSlider.value = gameState.masterVolume;
            musicSlider.value = gameState.musicVolume;
            effectSlider.value = gameState.effectVolume;
        }
    }

    public void masterVolumeChanged()
    {
        GameStateManager.Instance.masterVolume = masterSlider.value;
        masterPercentageLabel.text = floatToPercentageString(masterSlider.value);
        OnValueChanged();
    }

    public void musicVolumeChanged()
    {
        GameStateManager.Instance.musicVolume = musicSlider.value;
        musicPercentageLabel.text = floatToPercentageString(musicSlider.value);
        OnValueChanged();
    }

    public void effectVolumeChanged()
    {
        GameStateManager.Instance.effectVolume = effectSlider.value;
        effectPercentageLabel.text = floatToPercentageString(effectSlider.value);
        OnValueChanged();
    }

    private string floatToPercentageString(float f)
    {
        // Truncates rather than rounds: 0.257 gives 25.7, shown as "25%".
        int percentage = (int)(100*f);
        return percentage.ToString() + "%";
    }
}
