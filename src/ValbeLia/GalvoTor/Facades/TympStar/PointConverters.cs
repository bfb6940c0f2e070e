/*
 * Parses comma-separated point strings from instrument data into small point objects. Each
 * converter splits one point on commas and parses the fields in order with double.TryParse. It
 * returns null as soon as one field fails, so callers must check for null. The reflex and ETF
 * converters halve the first field as a time value. The reflex converter also strips surrounding
 * semicolons, which ConvertPoitsToList uses as the separator between points.
 */
namespace ValbeLia.GalvoTor.Facades.TympStar
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;
  using IxtadorCore.Framework;
  using ValbeLia.DorbeNex.Domain.Model;
  using ValbeLia.DorbeNex.Domain.ModelEntities;
  using DorbeNex.Domain.ModelEntities;
  using IxtadorCore.Util;


  public static class PointConverters
  {
    /// <summary>
    /// Empty entries are kept, so a trailing ';' yields a final empty string, and an empty input
    /// yields one empty string.
    /// </summary>
    public static IEnumerable<string> ConvertPoitsToList(string data)
    {
      return data.Split(';').ToList();
    }

    /// <summary>
    /// Needs at least four fields: time, impedance, phase and stimulus level. Three or fewer give
    /// null, and fields beyond the fourth are ignored.
    /// </summary>
    public static ReflexTracePoint ToReflexPoint(string pointCsv)
    {
      var pointStr = pointCsv.Trim(';');

      var pointData = pointStr.Split(',');
      var result = new ReflexTracePoint();
      if (pointData.Count() <= 3)
      {
        return null;
      }

      double value;
      if (!double.TryParse(pointData[0], out value))
      {
        return null;
      }

      // The cast applies before the division, so the value is truncated and then integer-halved:
      // 7.9 gives (int)7 / 2 = 3 ms.
      Millisecond time = new Millisecond((int)value / 2);
      result.Time = time;

      if (!double.TryParse(pointData[1], out value))
      {
        return null;
      }

      result.Impedance = value;

      if (!double.TryParse(pointData[2], out value))
      {
        return null;
      }

      result.Phase = value;

      if (!double.TryParse(pointData[3], out value))
      {
        return null;
      }

      result.StimulusLevel = value;

      return result;
    }

    /// <summary>
    /// Expects at least two fields, taken as pressure and then compliance.
    /// </summary>
    public static Peak ToPeak(this string pointCsv)
    {
      String[] pointData = pointCsv.Split(',');

      double value;
      if (!double.TryParse(pointData[0], out value))
      {
        return null;
      }

      double xValue = value;
      if (!double.TryParse(pointData[1], out value))
      {
        return null;
      }

      double yValue = value;

      return new Peak(xValue, yValue);
    }

    /// <summary>
    /// Expects at least three fields, taken as pressure, immittance and phase.
    /// </summary>
    public static TympPoint ToTympPoint(string pointCsv)
    {
      String[] pointData = pointCsv.Split(',');

      double value;
      if (!double.TryParse(pointData[0], out value))
      {
        return null;
      }

      double xValue = value;
      if (!double.TryParse(pointData[1], out value))
      {
        return null;
      }

      double yValue = value;
      if (!double.TryParse(pointData[2], out value))
      {
        return null;
      }

      double zValue = value;

      return new TympPoint(xValue, yValue, zValue);
    }

    public static EtfPerforatedPoint ToEtfPerforatedPoint(this string pointCsv)
    {
      String[] pointData = pointCsv.Split(',');
      EtfPerforatedPoint result = new EtfPerforatedPoint();

      double value;
      if (!double.TryParse(pointData[0], out value))
      {
        return null;
      }

      // Halved as a double, so 7 gives 3.5, unlike the integer halving in ToReflexPoint.
      result.Time = value / 2.0;
      if (!double.TryParse(pointData[1], out value))
      {
        return null;
      }

      result.Pressure = value;
      return result;
    }

    /// <summary>
    /// Same parsing as ToEtfPerforatedPoint, with the halved time as X and the pressure as Y.
    /// </summary>
    public static XyPair ToEtfPerforatedXyPair(string pointCsv)
    {
      String[] pointData = pointCsv.Split(',');

      double value;
      if (!double.TryParse(pointData[0], out value))
      {
        return null;
      }

      double xValue = value / 2.0;
      if (!double.TryParse(pointData[1], out value))
      {
        return null;
      }

      double yValue = value;

      return new XyPair(xValue, yValue);
    }

    public class TympPoint
    {
      public double Pressure { get; set; }

      public double Immittance { get; private set; }

      public double Phase { get; private set; }

      public TympPoint(double pressure, double immittance, double phase)
      {
        this.Pressure = pressure;
        this.Immittance = immittance;
        this.Phase = phase;
      }
    }

    public class ReflexTracePoint
    {
      public Millisecond Time { get; set; }

      public double Impedance { get; set; }

      public double Phase { get; set; }

      public double StimulusLevel { get; set; }
    }

    public class ReflexPoint
    {
      public Millisecond Time { get; set; }

      public double Impedance { get; set; }

      public double Phase { get; private set; }
    }

    public class EtfPerforatedPoint
    {
      public double Time { get; set; }

      public double Pressure { get; set; }
    }

    /// <summary>
    /// Pressure is fixed at construction, while Compliance stays settable.
    /// </summary>
    public class Peak
    {
      public double Pressure { get; private set; }

      public double Compliance { get; set; }

      public Peak(double pressure, double compliance)
      {
        this.Pressure = pressure;
        this.Compliance = compliance;
      }
    }

    public class ThresholdPoint
    {
      public double Intensity { get; set; }

      public double Impedance { get; private set; }

      public ThresholdPoint(double intensity, double impedance)
      {
        this.Intensity = intensity;
        this.Impedance = impedance;
      }
    }
  }
}
