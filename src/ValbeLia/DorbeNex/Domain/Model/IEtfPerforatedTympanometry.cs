/*
 * Declares a tympanometry variant with a timebase, a maximum pressure, three numbered sets of open
 * and close events each pairing a time with a pressure, and a cursor given as a time and a
 * pressure.
 */
using ValbeLia.IxtadorCore.Framework;
using ValbeLia.DorbeNex.Domain.Mapping;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using System.Collections.Generic;

namespace ValbeLia.DorbeNex.Domain.Model {
  [Mapping(typeof (TestMapping), typeof (TympanometryMapping), typeof (EtfPerforatedTympanometryMapping))]
  public interface IEtfPerforatedTympanometry {
    Millisecond Timebase { get; set; }

    Pressure MaximumPressure { get; set; }

    /// <summary>
    /// Each numbered set spans four properties, so adding a set means adding an open time, close
    /// time, open pressure and close pressure.
    /// </summary>
    Millisecond OpenTime1 { get; set; }

    Millisecond CloseTime1 { get; set; }

    Pressure OpenPressure1 { get; set; }

    Pressure ClosePressure1 { get; set; }

    Millisecond OpenTime2 { get; set; }

    Millisecond CloseTime2 { get; set; }

    Pressure OpenPressure2 { get; set; }

    Pressure ClosePressure2 { get; set; }

    Millisecond OpenTime3 { get; set; }

    Millisecond CloseTime3 { get; set; }

    Pressure OpenPressure3 { get; set; }

    Pressure ClosePressure3 { get; set; }

    Millisecond CursorXValue { get; set; }

    Pressure CursorYValue { get; set; }

    /// <summary>
    /// Samples can only be added in bulk here, because this interface declares no single Add, no
    /// Remove and no getter for the pairs.
    /// </summary>
    void Add(IEnumerable<XyPair> pairs);
  }
}
