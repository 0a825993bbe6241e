using UnityEngine;

/// <summary>
/// Usefull static methods
/// </summary>
public static class TOOLS
{
	/// <summary>
	/// Returns a UISprite from an UIButton
	/// </summary>
	/// <param name='button'>The UIButton</param>
	/// <param name='spriteName'>The name of the sprite to find</param>
	public static UISprite GetSpriteFromUIButton(UIButton button, string spriteName) {
		//Iterate for all the UIButton children
		foreach(Transform child in button.transform) {
			UISprite[] childSprites = child.gameObject.GetComponents<UISprite>();
			for(int s = 0; s < childSprites.Length; s++) {
				//If the checked sprite has the specified name, return it
				if(childSprites[s].spriteName.ToLower() == spriteName.ToLower()) {
					return childSprites[s];
				}
			}
		}
		
		return null;
	}
}
