/*
 * Sways a transform's local Z rotation as a sine wave around the angle it had at Start. Start
 * fixes the base angle, the starting phase, and the amplitude and frequency, either of which can
 * be drawn between two inspector values. Every frame DoUpdate advances the phase and rebuilds the
 * rotation from it.
 */
using System;
using UnityEngine ;
using AdvancedInspector ;

public class RotAnimController : MonoBehaviour 
{
	public enum Mode
	{
		SineWave = 0,
	}

	public enum RangeMode
	{
		Single = 0,
		RandBetweenTwo,
	}

	[SerializeField] private Mode mode ;

	[SerializeField, Spacing(10, 0)] private RangeMode waveMode ;
	[SerializeField] private float waveAmplitude ;
	[SerializeField, Inspect("AIShouldShowWaveAmplitude2")] private float waveAmplitude2 ;
	
	[SerializeField, Spacing(10, 0)] private RangeMode frequencyMode ;
	[SerializeField] private float waveFrequency ;
	[SerializeField, Inspect("AIShouldShowWaveFrequency2")] private float waveFrequency2 ;

	[SerializeField, Spacing(10, 0)] private float angleOffset;
	
	[SerializeField] bool startRandomPeriod = false;

	[Spacing(10, 0), ReadOnly] public float initialAngle;
	[ReadOnly] public float angle;
	[ReadOnly] public float time;
	[ReadOnly] public float amplitude;
	[ReadOnly] public float frequency;

	Boolean AIShouldShowWaveAmplitude2() 		{ return this.waveMode == RangeMode.RandBetweenTwo ; }
	Boolean AIShouldShowWaveFrequency2() 		{ return this.frequencyMode == RangeMode.RandBetweenTwo ; }

	void Start () {
		initialAngle = ( transform.localRotation.eulerAngles.z);
		time = 0;
		if (startRandomPeriod == true) {
			time = TNRandom.RandBetweenFloat(0, 100);
		}

		amplitude = waveAmplitude;
		if (waveMode == RangeMode.RandBetweenTwo) {
			amplitude = TNRandom.RandBetweenFloat(waveAmplitude, waveAmplitude2);
		}
		
		frequency = waveFrequency;
		if (frequencyMode == RangeMode.RandBetweenTwo) {
			frequency = TNRandom.RandBetweenFloat(waveFrequency, waveFrequency2);
		}
	}
	private bool isPlayingEditor;
	// Update is called once per frame
	void Update () {

		DoUpdate(Time.deltaTime);
	}
	
	void DoUpdate(float dt){
		if (mode == Mode.SineWave)
		{
			// Mathf.Sin takes radians. Frequency 2 and dt 0.5 add 1 to the phase, giving angle
			// sin(1) * amplitude ≈ 0.84 * amplitude, and a full swing lasts 2π / frequency
			// seconds.
			time += frequency * dt;
			angle = Mathf.Sin(time) * amplitude;
		}

		// The rotation is set absolutely from the stored base angle each frame rather than added
		// to, so no error builds up from frame to frame.
		transform.localRotation = Quaternion.Euler(0, 0, angle + angleOffset + initialAngle);
	}

}
