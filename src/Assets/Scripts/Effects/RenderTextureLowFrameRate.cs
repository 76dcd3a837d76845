/*
 * Camera image filter that copies the rendered frame into a saved texture only on every fifth
 * frame and outputs that saved texture each frame, so the view updates at one fifth of the frame
 * rate.
 */
using UnityEngine;

public class RenderTextureLowFrameRate : MonoBehaviour 
{
	RenderTexture m_savedTexture;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if ( m_savedTexture == null )
			m_savedTexture = Instantiate(source);

		if ( Time.frameCount % 5 == 0 )
		{
			Graphics.Blit(source, m_savedTexture);
		}


		Graphics.Blit(m_savedTexture, destination);
	}

	void OnDestroy ()
	{
		// Frees the texture created in OnRenderImage.
		if ( m_savedTexture != null )
			Destroy(m_savedTexture);
	}
}
