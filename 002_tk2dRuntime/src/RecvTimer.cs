/// <summary>
/// Plain data holder for a percent, remaining seconds and interval seconds.
/// </summary>
public class RecvTimer {
	public int Percent;
	public int RemainSec;
	public int IntervalSec;
	public RecvTimer(){}
}
