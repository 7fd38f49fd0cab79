/*
 * On wake, covers only the direct children: each one's GUI texture is reloaded from "GUI/" by its
 * base name, then each child's pixel inset is scaled by Utils.Scale.
 */
using System;
using UnityEngine;

//
// Scale GUI textures based on screen metrics.
//
public class Scaling : MonoBehaviour
{
    //
    // Load textures and scale screen.
    //
	void Awake () {
		LoadTextures();
		ScaleUI();
	}
	
	//
    // Load textures.
    //
	private void LoadTextures () {
		foreach (Transform uiTransform in transform){
			GUITexture guiTexture = uiTransform.guiTexture;
			if(guiTexture && guiTexture.texture){
				string textureName = guiTexture.texture.name;
				// Split at '-': a name such as "play-en" gives base "play", a name with no dash is
				// reloaded as is, and a name with two or more dashes keeps its current texture.
				string[] textureNameLangSplit = textureName.Split('-');
				if(textureNameLangSplit.Length <= 2){
					guiTexture.texture = Utils.LoadTexture("GUI/"+textureNameLangSplit[0]);
				}
			}
		}
	}

    //
    // Scale screen.
    //	
	private void ScaleUI () {
		foreach(Transform uiTransform in transform){
			GUITexture guiTexture = uiTransform.guiTexture;
			if(guiTexture){
				guiTexture.pixelInset = Utils.ScaleRect(guiTexture.pixelInset, Utils.Scale);
			}
		}
	}
}
