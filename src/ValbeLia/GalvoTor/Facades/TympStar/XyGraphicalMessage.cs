/*
 * Turns stored curve data from tympanometry, ETF intact, ETF perforated, reflex and reflex decay
 * results into XY graphical records. Each builder overload parses a point string with
 * PointConverters, drops points that fail to convert, usually derives Y from immittance for the
 * given admittance status scaled by 1000, and passes the list to BuildMessage. BuildMessage cuts
 * the list into records of up to 29 points, each tagged with a line index and the test number
 * character. GetMessagePart later renders one record: the base header, the test number, three
 * point-count slots, the hex-encoded pairs and, for a short record, the 32767 marker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ValbeLia.DorbeNex.Domain.Model;
using ValbeLia.DorbeNex.Domain.ModelEntities;
using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    /// <summary>
    /// One XY record carries at most 29 curve points for a single line of a test.
    /// </summary>
    public class XyGraphicalMessage : TympStarMessageBase
    {
        /// <summary>
        /// Written as a single character straight after the base header, so the caller must pass a
        /// one-character test number.
        /// </summary>
        private readonly char testNumber;
        /// <summary>
        /// Holds one chunk from BuildMessage as a deferred view over the builder's list; it is left
        /// null only when the constructor receives null points.
        /// </summary>
        private readonly IEnumerable<XyPair> curve;
        /// <summary>
        /// Values 0, 1 and 2 select which count slot carries the point count; any higher index
        /// leaves all three slots as "0".
        /// </summary>
        private readonly int lineIndex;

        /// <summary>
        /// Only BuildMessage calls this private constructor, so each record's points are one chunk
        /// of at most 29.
        /// </summary>
        private XyGraphicalMessage(IEnumerable<XyPair> points, int lineIndex, char testIndex) : base(2)
        {
            testNumber = testIndex;
            this.lineIndex = lineIndex;
            if (points == null)
            {
                return;
            }

            curve = points;
        }

        /// <summary>
        /// Each curve, in order, gets line index 0, 1, 2 and so on, so a three-curve group fills
        /// the three count slots.
        /// </summary>
        public static IEnumerable<XyGraphicalMessage> BuildXyGraphicalMessages(IEnumerable<TympanometryData> lines, char testIndex, AdmittanceStatus admittance)
        {
            var returnList = new List<XyGraphicalMessage>();
            var lineIndex = 0;

            foreach (var tympanometryData in lines)
            {
                var points = PointConverters.ConvertPoitsToList(tympanometryData.Points);
                var list = new List<XyPair>();

                foreach (var point in points)
                {
                    var convertedPoint = PointConverters.ToTympPoint(point);
                    if (convertedPoint == null)
                    {
                        continue;
                    }

                    // Y depends on the admittance status passed in, so the same stored points give
                    // different Y values for different statuses.
                    var immittance = ImmittanceCalculator.GetImmittance(convertedPoint.Immittance, convertedPoint.Phase, admittance);

                    // Scaling by 1000 keeps precision through the later 16-bit integer cast.
                    var xyPair = new XyPair(convertedPoint.Pressure, immittance * 1000);
                    list.Add(xyPair);
                }

                // The index advances even when BuildMessage returns null for a curve with no
                // usable points, so later curves keep their positions.
                var newList = BuildMessage(list, lineIndex++, testIndex);
                if (newList != null)
                {
                    returnList.AddRange(newList);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Same conversion as the tympanometry overload, applied to ETF intact curves, with
        /// pressure as X.
        /// </summary>
        public static IEnumerable<XyGraphicalMessage> BuildXyGraphicalMessages(IEnumerable<EtfIntactData> lines, char testIndex, AdmittanceStatus admittance)
        {
            var returnList = new List<XyGraphicalMessage>();
            var lineIndex = 0;

            foreach (var tympanometryData in lines)
            {
                var points = PointConverters.ConvertPoitsToList(tympanometryData.Points);
                var list = new List<XyPair>();

                foreach (var point in points)
                {
                    var convertedPoint = PointConverters.ToTympPoint(point);
                    if (convertedPoint == null)
                    {
                        continue;
                    }

                    var immittance = ImmittanceCalculator.GetImmittance(convertedPoint.Immittance, convertedPoint.Phase, admittance);

                    // X is passed through unscaled, while Y carries the factor of 1000.
                    var xyPair = new XyPair(convertedPoint.Pressure, immittance * 1000);
                    list.Add(xyPair);
                }

                var newList = BuildMessage(list, lineIndex++, testIndex);
                if (newList != null)
                {
                    returnList.AddRange(newList);
                }
            }

            return returnList;
        }

        /// <summary>
        /// A perforated ETF result is a single point string, so it forms one curve at line index 0.
        /// </summary>
        public static IEnumerable<XyGraphicalMessage> BuildXyGraphicalMessages(string points, char testIndex)
        {
            var returnList = new List<XyGraphicalMessage>();
            var temp = PointConverters.ConvertPoitsToList(points);
            var newList = new List<XyPair>();

            foreach (var point in temp)
            {
                // ToEtfPerforatedXyPair yields pairs directly, so this overload does no immittance
                // step or scaling of its own.
                var convertedPoint = PointConverters.ToEtfPerforatedXyPair(point);
                if (convertedPoint != null)
                {
                    newList.Add(convertedPoint);
                }
            }

            var newXyGraphList = BuildMessage(newList, 0, testIndex);
            if (newXyGraphList != null)
            {
                returnList.AddRange(newXyGraphList);
            }

            return returnList;
        }

        /// <summary>
        /// Reflex curves use the point's time as X instead of pressure.
        /// </summary>
        public static IEnumerable<XyGraphicalMessage> BuildXyGraphicalMessages(IEnumerable<ReflexData> lines, char testIndex, AdmittanceStatus admittance)
        {
            var returnList = new List<XyGraphicalMessage>();

            foreach (var reflexData in lines)
            {
                var points = PointConverters.ConvertPoitsToList(reflexData.Points);
                var list = new List<XyPair>();

                foreach (var point in points)
                {
                    var convertedPoint = PointConverters.ToReflexPoint(point);
                    if (convertedPoint == null)
                    {
                        continue;
                    }

                    // Reflex points expose impedance, which is fed into the same immittance
                    // calculation as the tympanometry points.
                    var immittance = ImmittanceCalculator.GetImmittance(convertedPoint.Impedance, convertedPoint.Phase, admittance);

                    var xyPair = new XyPair(convertedPoint.Time.Value, immittance * 1000);
                    list.Add(xyPair);
                }

                // 32767 is appended as a terminating point, after which the reflex curve is split
                // into records.
                list.Add(new XyPair(32767, 0));

                // All reflex curves use line index 0, unlike tympanometry, where the index grows
                // per curve.
                var newList = BuildMessage(list, 0, testIndex);
                if (newList != null)
                {
                    returnList.AddRange(newList);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Decay curves are read with ToTympPoint, so X is the pressure field, and each curve gets
        /// its own increasing line index.
        /// </summary>
        public static IEnumerable<XyGraphicalMessage> BuildXyGraphicalMessages(IEnumerable<ReflexDecayData> lines, char testIndex, AdmittanceStatus admittance)
        {
            var returnList = new List<XyGraphicalMessage>();
            // lastTimeOffset is accumulated but not applied to any point.
            var lastTimeOffset = 0d;

            var testCount = 0;
            foreach (var reflexDecayData in lines)
            {
                var points = PointConverters.ConvertPoitsToList(reflexDecayData.Points);
                var list = new List<XyPair>();

                foreach (var point in points)
                {
                    var convertedPoint = PointConverters.ToTympPoint(point);
                    if (convertedPoint == null)
                    {
                        continue;
                    }

                    var immittance = ImmittanceCalculator.GetImmittance(convertedPoint.Immittance, convertedPoint.Phase, admittance);

                    var xyPair = new XyPair(convertedPoint.Pressure, immittance * 1000);

                    list.Add(xyPair);
                }

                var newList = BuildMessage(list, testCount++, testIndex);
                if (newList != null)
                {
                    returnList.AddRange(newList);
                }

                var lastPoint = list.LastOrDefault();
                lastTimeOffset += lastPoint != null ? lastPoint.X + 1 : 0;
            }

            return returnList;
        }

        /// <summary>
        /// Splits the points into chunks of up to 29; for example 65 points give chunks of 29, 29
        /// and 7. Returns null for an empty set.
        /// </summary>
        private static IEnumerable<XyGraphicalMessage> BuildMessage(IEnumerable<XyPair> points, int index, char testIndex)
        {
            // An empty or null list yields null rather than an empty sequence, which the builders
            // check before calling AddRange.
            if (points == null || !points.Any())
            {
                return null;
            }

            var messages = new List<XyGraphicalMessage>();

            var count = points.Count();

            var startSkip = 0;

            // For example, 58 points give two full chunks, with skip 0 then skip 29, both taking
            // 29; count then reaches 0, and neither record gets the 32767 marker.
            while (count > 0)
            {
                // The last chunk takes whatever remains, from 1 to 29 points.
                var lastTake = count > 29 ? 29 : count;
                // Skip and Take are deferred, so each chunk is enumerated again whenever the
                // record is written.
                var messagePoints = points.Skip(startSkip).Take(lastTake);
                messages.Add(new XyGraphicalMessage(messagePoints, index, testIndex));

                startSkip += lastTake;
                count -= lastTake;
            }

            return messages;
        }

        public override string GetMessagePart()
        {
            // The base part is written first, and every field below is appended after it in fixed
            // order.
            string returnString = base.GetMessagePart();

            returnString += testNumber;

            // Count walks the deferred Skip and Take view, so it reflects the builder's list as it
            // stands when the record is written.
            string pointCount = curve.Count().ToString(CultureInfo.InvariantCulture);

            // Only the slot for this record's line index holds the point count; the other two
            // slots are sent as "0".
            returnString += FormatToLength(lineIndex == 0 ? pointCount : "0", 3, ' ');
            returnString += FormatToLength(lineIndex == 1 ? pointCount : "0", 3, ' ');
            returnString += FormatToLength(lineIndex == 2 ? pointCount : "0", 3, ' ');

            var pointsWritten = 0;
            foreach (var xyPair in curve)
            {
                // X and Y are cast to Int16 and written as four hex digits, so values outside the
                // Int16 range wrap.
                returnString += ConvertToHexString((Int16)xyPair.X, 4);
                // For example, an immittance of 1.5 reaches this cast as 1500.
                returnString += ConvertToHexString((Int16)xyPair.Y, 4);
                if (++pointsWritten > 29)
                {
                    break;
                }
            }

            // A record with fewer than 29 points ends with the 32767 marker; a full record does
            // not.
            if (pointsWritten < 29)
            {
                returnString += "32767";
            }

            return AddTail(returnString);
        }
    }
}
