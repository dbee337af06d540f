/// <summary>
/// Serializable blink settings tying a motion type to colour, duration and delay.
/// </summary>
[System.Serializable]
public struct MotionBlinkParam
{
	public MotionType MType;
	public UnityEngine.Color MBColor;
	public float MBDuration;
	public float MBDelay;
}
