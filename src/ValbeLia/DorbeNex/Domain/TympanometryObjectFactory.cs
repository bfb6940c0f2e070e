/*
 * A single shared registry that maps string names to constructors, each taking an IObjectSource.
 * Stored objects can then be rebuilt by name. The registry is built once and then reached only
 * through Instance.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.DorbeNex.Domain.ModelEntities;

namespace ValbeLia.DorbeNex.Domain
{
	public class TympanometryObjectFactory
	{
		#region Singleton

	    public static IObjectFactory Instance
	    {
	        get { return SingletonHelper.instance; }
	    }

	    /// <summary>
	    /// The nested class has its own static constructor, so the registry is filled only when
	    /// Instance is first read.
	    /// </summary>
	    static class SingletonHelper
		{
			static SingletonHelper()
			{
				instance = new ObjectFactory();
				// XyPair writes this same Moniker constant as its name when serializing, so the
				// name it writes and the name registered here stay in step.
				instance.Add(XyPair.Moniker, data => new XyPair(data));
				instance.Add("ScaleRange", data => new ScaleRange(data));
				instance.Add("Trace", data => new Trace(data));
				instance.Add("TympanometryPeak", data => new TympanometryPeak(data));
				// A key need not match the class name. Here "DiagnosticTest" builds a
				// DiagnosticTympanometry, and "ReflexDecayTympanometry" builds a
				// DecayTympanometry.
				instance.Add("DiagnosticTest", data => new DiagnosticTympanometry(data));
				instance.Add("EtfIntactTest", data => new EtfIntactTympanometry(data));
				instance.Add("ReflexThresholdTympanometry", data => new ReflexThresholdTympanometry(data));
				instance.Add("ReflexGrowthTympanometry", data => new ReflexGrowthTympanometry(data));
				instance.Add("ReflexDecayTympanometry", data => new DecayTympanometry(data));
				instance.Add("ArltTympanometry", data => new ArltTympanometry(data));
				instance.Add(LatencyResult.Moniker, data => new LatencyResult(data));
				instance.Add(CalculatedLatencyResult.Moniker, data => new CalculatedLatencyResult(data));
				instance.Add("EtfPerforatedTympanometry", data => new EtfPerforatedTympanometry(data));
				instance.Add("ScreeningTympanometry", data => new ScreeningTympanometry(data));
				instance.Add("ScreeningReflexData", data => new ScreenerReflexData(data));
				instance.Add("TympanometrySessionInfo", d => new TympanometrySessionInfo(d));
				instance.Add("Line", data => new DiagnosticLine(data));
				instance.Add("EftShift", data => new EtfShift(data));
			}

			internal static readonly ObjectFactory instance;
		}
		

	    #endregion Singleton
	}
}
