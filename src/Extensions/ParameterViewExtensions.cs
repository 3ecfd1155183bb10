using Microsoft.AspNetCore.Components;
using System.Collections.Generic;

namespace com.evrivo.lib.BlazorComponents.Extensions;

public static class ParameterViewExtensions
{
	/// <summary>
	/// Vérifie si un paramètre a changé.
	/// </summary>
	/// <typeparam name="T">Type du paramètre à vérifier.</typeparam>
	/// <param name="parameters">Liste des paramètres</param>
	/// <param name="parameterName">Le nom du paramètre</param>
	/// <param name="parameterValue">La valeur actuelle du paramètre.</param>
	/// <returns>true si la valeur est différente</returns>
	public static bool DidParameterChange<T>(this ParameterView parameters, string parameterName, T parameterValue)
	{
		if (parameters.TryGetValue<T>(parameterName, out var oldValue))
		{
			if (!EqualityComparer<T>.Default.Equals(oldValue, parameterValue))
				return true;
		}

		return false;
	}
}
