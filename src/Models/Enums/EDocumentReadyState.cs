/*
 * Ready states mapped from the document strings loading, interactive and complete.
 */
namespace com.evrivo.lib.BlazorComponents.Models.Enums;

public enum EDocumentReadyState
{
	Loading,
	Interactive,
	Complete
}
