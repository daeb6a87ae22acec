/*
 * Shows one side's clock on its panel: a progress bar and a time label driven by the model's
 * remaining time, plus a hourglass that is visible and animated only while that clock runs. The
 * constructor runs Update once, and later refreshes happen only when Update is called.
 */
using WeltaVan;
using UnityEngine;

public class ClockView
{
	GameObject Clock;
	ProgressBar BarView;
	TextMeshX Text;

	Mesh HourglassMesh;
	Renderer HourglassRenderer;
	Vector2[] HourglassAlphaUV = new Vector2[4];

	Chess2.Clock Model;
	/// <summary>
	/// Total ticks of maxTime, used to scale the bar; for example, 2 minutes left of 5 gives a
	/// progress of 0.4.
	/// </summary>
	float initial;
	string[] NiceCache;

	public ClockView(GameObject parent, Chess2.Clock data, System.TimeSpan maxTime)
	{
		Model = data;
		initial = maxTime.Ticks;

		Clock = parent.transform.Child("Elements").Child("timer_fill").gameObject;
		var textObject = parent.transform.Child("Elements").Child("text_time").gameObject;
		Text = textObject.ReplaceLabel("00:00");

		BarView = new ProgressBar(Clock, ProgressBar.EmptyCenter.SIDES);

		var hourglassObject = parent.transform.Child("Elements").Child("hourglass_fill_your_turn").gameObject;
		HourglassMesh = hourglassObject.GetComponent<MeshFilter>().sharedMesh;
		HourglassRenderer = hourglassObject.renderer;

		Update();
	}

	public void Update()
	{
		var timeRemaining = Model.TimeRemaining();

		// Clamping to zero stops an overrun clock from giving a negative bar fraction or a
		// negative time text.
		if (timeRemaining.IsNegative())
		{
			timeRemaining = new System.TimeSpan();
		}

		float progress = timeRemaining.Ticks / initial;
		BarView.Progress = progress;


		string nice = timeRemaining.Nice(ref NiceCache);
		if (nice != null)
		{
			Text.Text = nice;
		}

		// Keeps only the fractional part of Time.time/2, so the offset cycles from 0 to 1 every
		// two seconds; at 5.3 s the value 2.65 becomes 0.65.
		float uvOffset = Time.time / 2;
		uvOffset = uvOffset - (int)uvOffset;

		bool isRunning = Model.IsRunning();
		HourglassRenderer.enabled = isRunning;
		if (isRunning)
		{
			HourglassAlphaUV[0] = new Vector2(uvOffset + 0.25f, 0);
			HourglassAlphaUV[1] = new Vector2(uvOffset - 0.05f, 0);
			HourglassAlphaUV[2] = new Vector2(uvOffset + 0 - 0, 1);
			HourglassAlphaUV[3] = new Vector2(uvOffset + 0.3f, 1);
			// Because this is the shared mesh, the new uv2 applies to every renderer that uses it.
			HourglassMesh.uv2 = HourglassAlphaUV;
		}
	}
}
