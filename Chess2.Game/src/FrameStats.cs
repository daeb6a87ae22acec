using UnityEngine;
using WeltaVan;

/// <summary>
/// Shows the frame rate as text on its object, counted again every half second.
/// </summary>
public class FrameStats : VelrotoBehavior
{
	const float Interval = 0.5f;

	TextMeshX Text;
	int Frames;
	float Elapsed;

	void Start()
	{
		Text = gameObject.Component<TextMeshX>();
		var mesh = gameObject.GetComponent<TextMesh>();
		mesh.anchor = TextAnchor.LowerRight;
		renderer.material = mesh.font.material;
		gameObject.SetLayer("GUI");
	}

	void Update()
	{
		Frames++;
		Elapsed += Time.deltaTime;
		if (Elapsed >= Interval)
		{
			Text.Text = "{0:0} fps".FormatX(Frames / Elapsed);
			Frames = 0;
			Elapsed = 0;
		}
	}
}
