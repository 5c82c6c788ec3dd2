/*
 * Registers providers on Awake so that GET_GAME_COLOR and GET_GAME_ICON queries are answered by
 * looking up the id in the serialized dictionaries.
 */
using Common;
using UnityEngine;

namespace Game
{
	public class GameThemeHandler : MonoBehaviour
	{
		[SerializeField] private ColorDictionary colorDictionary = null;
		[SerializeField] private SpriteDictionary iconDictionary = null;

		private void Awake()
		{
			GameQueries.GET_GAME_COLOR.RegisterProvider(colorId => colorDictionary.Get(colorId));
			GameQueries.GET_GAME_ICON.RegisterProvider(iconId => iconDictionary.Get(iconId));
		}
	}
}
