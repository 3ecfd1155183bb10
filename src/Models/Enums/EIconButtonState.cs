/*
 * Icon display states; Grayed renders the CustomIcon_disabledIcon class.
 */
namespace com.evrivo.lib.BlazorComponents.Models.Enums;

public enum EIconButtonState
{
	Enabled,
	Hidden,
	Grayed
}
