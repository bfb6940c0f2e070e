namespace ZALNERO.Common.GeneralHardware.Audiometer
{
	/// <summary>The operator's monitor output.</summary>
	public interface IMonitorOutput
	{
	}

	/// <summary>The talk-back path from the patient to the operator.</summary>
	public interface ITalkBack
	{
	}

	/// <summary>The talk-forward path from the operator to the patient.</summary>
	public interface ITalkForward
	{
	}

	/// <summary>The talk-forward intercom.</summary>
	public interface ITalkForwardIntercom
	{
	}
}
