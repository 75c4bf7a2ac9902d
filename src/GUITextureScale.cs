using UnityEngine;

/// <summary>
/// Sizes a GUI texture in pixels from the screen size, keeping the texture's width to height ratio.
/// </summary>
public class GUITextureScale : MonoBehaviour {

    public float widthSize;
    public float heightSize;

	void Start()
    {
        float textureHeight = guiTexture.texture.height;
        float textureWidth = guiTexture.texture.width;

        float screenHeight = Screen.height;
        float screenWidth = Screen.width;

        float screenRatio = screenWidth / screenHeight;
        float textureRatio = textureWidth / textureHeight;

        float yRatio, xRatio;

        if (textureRatio <= screenRatio)
        {
            //ExStretch

            yRatio = screenHeight / heightSize;
            xRatio = yRatio * textureRatio;
        }
        else
        {
            //IStretch

            xRatio = screenWidth / widthSize;
            // Height comes from the width divided by the aspect ratio: a 2:1 texture 540 pixels
            // wide gets 270.
            yRatio = xRatio / textureRatio;

        }

        // Anchored at the bottom-left corner of the pixel inset.
        guiTexture.pixelInset = new Rect(0, 0, xRatio, yRatio);


    }

	// Update is called once per frame
	void Update () {
	
	}
}
