using UnityEngine;

/// <summary>
/// Textures loaded by path from the Resources folder; a character's thumb is under
/// Characters/ by the character's name, its uncoloured sketch with "_Sketch" after the name.
/// </summary>
public static class ResourceLoader
{
	public static Texture LoadTexture(string path)
	{
		return (Texture)Resources.Load(path, typeof(Texture2D));
	}

	public static Texture LoadCharacterTexture(PlayerType.CharacterType characterType, bool sketch)
	{
		return LoadTexture("Characters/" + characterType + (sketch ? "_Sketch" : string.Empty));
	}
}
