/// <summary>
/// Four option submenus, numbered zero to three with explicit values.
/// </summary>
public enum OptionsSubMenuType
{
	AudioMenu = 0x00,
	ControlsMenu = 0x01,
	GameplaySettingsMenu = 0x02,
	CreditsMenu = 0x03
}
