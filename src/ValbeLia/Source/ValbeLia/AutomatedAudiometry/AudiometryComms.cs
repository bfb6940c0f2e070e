using System;
using System.Xml.Serialization;

namespace ValbeLia.Source.ValbeLia.AutomatedAudiometry
{
  /// <summary>
  /// Press and release values alternate per side; inserting a member would shift the implicit
  /// numbers after it.
  /// </summary>
  public enum PatientResponse
  {
    LeftPress = 0,
    LeftRelease,
    RightPress,
    RightRelease,
  }
  /// <summary>
  /// This is the interface that AccessDll and AAPlugins must implement
  /// </summary>
  public interface IVersion
  {

    /// <summary>
    /// Values are stored as given; no range or null checks are made here.
    /// </summary>
    DateTime CalDate { get; set; }
    string Version { get; set; }
    string SerialNumber { get; set; }
    string Model { get; set; }

  }
}
