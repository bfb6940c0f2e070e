using System;
using System.Collections.Generic;
using System.Linq;
using Ixtador.Spirit.DataStructures;
using ZALNERO.Common.XmlTools;
using System.Xml;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// Settings class for SpeechBanana
    /// </summary>
    public class SpeechBananaSetup
    {
        /// <summary>
        /// Delegate to update configuration
        /// </summary>
        /// <param name="ProtocolChanged"></param>
        public delegate void visbilityChanged(bool ProtocolChanged);

        /// <summary>
        /// Event to get changes to update configuration
        /// </summary>
        public event visbilityChanged NotifyVisbilityChanged;

        /// <summary>
        /// Curve values for the bottom target values
        /// </summary>
        public XYPoint[] GetSpeechBananaValuesBottom
        {
            // Index 1 holds the bottom curve and index 0 the top. This returns the stored array
            // itself, so callers that change it change this setup.
            get { return speechBanana[1]; }
        }

        /// <summary>
        /// Curve values for the top target values
        /// </summary>
        public XYPoint[] GetSpeechBananaValuesTop
        {
            // This is null when the XML held no top points and SetSpeechBananValues was never
            // called.
            get { return speechBanana[0]; }
        }

        private bool showSpeechBanana;

        /// <summary>
        /// Checks whether the SpeechBanana data shall be shown
        /// </summary>
        public bool ShowSpeechBanana
        {
            get { return showSpeechBanana; }
            set { showSpeechBanana = value; }
        }

        private bool showSpeechBananaGUI;
        /// <summary>
        /// Checks whether the GUI editor for the editing speech banana is visible
        /// </summary>
        public bool ShowSpeechBananaGUI
        {
            get { return showSpeechBananaGUI; }
            set
            {
                showSpeechBananaGUI = value;
                // The event always passes false, so handlers cannot tell this change apart from a
                // protocol change.
                if (NotifyVisbilityChanged != null)
                    NotifyVisbilityChanged(false);
            }
        }

        // storage for the speech banana curve
        XYPoint[][] speechBanana = new XYPoint[2][];

        /// <summary>
        /// SpeechBanana settings from XmlElement
        /// </summary>
        /// <param name="parent"></param>
        public SpeechBananaSetup(XmlElement parent)
        {
            // XYData nodes are read in document order, and that order becomes the point order of
            // the curve.
            XmlNodeList speechBananaNoderlist = XmlHelper.SelectNodes(parent, "SpeechBanana/Top/XYData");

            // A node list with no matches leaves the curve slot null, because LoadSpeechBananCurve
            // only assigns when at least one node exists.
            if (speechBananaNoderlist != null)
                LoadSpeechBananCurve(speechBananaNoderlist, ref speechBanana[0]);

            speechBananaNoderlist = XmlHelper.SelectNodes(parent, "SpeechBanana/Bottom/XYData");
            if (speechBananaNoderlist != null)
                LoadSpeechBananCurve(speechBananaNoderlist, ref speechBanana[1]);

            // A missing flag hides the curve.
            if (XmlHelper.SelectSingleNode(parent, "ShowSpeechBanana") != null)
                showSpeechBanana = bool.Parse(XmlHelper.SelectSingleNode(parent, "ShowSpeechBanana").InnerText);
            else
                showSpeechBanana = false;
        }

        /// <summary>
        /// Write the settings to an XmlElemnt
        /// </summary>
        /// <param name="parent"></param>
        public void SaveToXML(XmlElement parent)
        {   
            // The curve is written only when both halves exist; otherwise the whole SpeechBanana
            // element is omitted, and only the visibility flag is saved.
            if (speechBanana[0] != null && speechBanana[1] != null)
            {
                XmlElement speechBananaNode = XmlHelper.AddElement(parent, "SpeechBanana");
                XmlElement speechBananaNodePart;
                XmlElement speechBananaNodeData;

                speechBananaNodePart = XmlHelper.AddElement(speechBananaNode, "Top");
                foreach (XYPoint value in speechBanana[0])
                {
                    speechBananaNodeData = XmlHelper.AddElement(speechBananaNodePart, "XYData");

                    XmlHelper.AddElement(speechBananaNodeData, "X", XmlConvert.ToString(value.X));
                    XmlHelper.AddElement(speechBananaNodeData, "Y", XmlConvert.ToString(value.Y));
                }

                speechBananaNodePart = XmlHelper.AddElement(speechBananaNode, "Bottom");
                foreach (XYPoint value in speechBanana[1])
                {
                    speechBananaNodeData = XmlHelper.AddElement(speechBananaNodePart, "XYData");

                    XmlHelper.AddElement(speechBananaNodeData, "X", XmlConvert.ToString(value.X));
                    XmlHelper.AddElement(speechBananaNodeData, "Y", XmlConvert.ToString(value.Y));
                }
            }
            // The flag is written whether or not curve data was saved.
            XmlHelper.AddElement(parent, "ShowSpeechBanana", showSpeechBanana.ToString().ToLower());
        }

        /// <summary>
        /// Set new values for the speech banana both target values
        /// </summary>
        /// <param name="top">SpeechBanana curve top values</param>
        /// <param name="bottom">SpeechBanana curve bottom values</param>
        public void SetSpeechBananValues(XYPoint[] top, XYPoint[] bottom)
        {
            // The arrays are stored by reference, not copied. Passing null for either curve stops
            // SaveToXML from writing any curve.
            speechBanana[0] = top;
            speechBanana[1] = bottom;
        }

        /// <summary>
        /// Read the default settings for the bottom target values.
        /// </summary>
        /// <returns>SpeechBanana curve bottom default values</returns>
        public static XYPoint[] GetSpeechBananaValuesBottomDefault()
        {
            // Each point pairs a frequency in Hz (125 to 8000) with a level. This lower edge peaks
            // at 23 at 1000 Hz.
            return new List<XYPoint>() {   new XYPoint(125, 3),
                                           new XYPoint(250, 12),
                                           new XYPoint(500, 20),
                                           new XYPoint(750, 22),
                                           new XYPoint(1000, 23),
                                           new XYPoint(1500, 22),
                                           new XYPoint(2000, 20),
                                           new XYPoint(3000, 17),
                                           new XYPoint(4000, 14),
                                           new XYPoint(6000, 11),
                                           new XYPoint(8000, 9) }.ToArray();
        }

        /// <summary>
        /// Read the default settings for the top target values.
        /// </summary>
        /// <returns>SpeechBanana curve top default values</returns>
        public static XYPoint[] GetSpeechBananaValuesTopDefault()
        {
            // Same frequencies as the bottom default, so the two curves pair point for point. This
            // upper edge peaks at 63 at 1000 Hz.
            return new List<XYPoint>() {   new XYPoint(125, 30),
                                           new XYPoint(250, 46),
                                           new XYPoint(500, 57),
                                           new XYPoint(750, 62),
                                           new XYPoint(1000, 63),
                                           new XYPoint(1500, 62),
                                           new XYPoint(2000, 60),
                                           new XYPoint(3000, 56),
                                           new XYPoint(4000, 53),
                                           new XYPoint(6000, 48),
                                           new XYPoint(8000, 44) }.ToArray(); ;
        }

        /// <summary>
        /// Read settings from Xml to line array
        /// </summary>
        /// <param name="curveNodes">Nodes to read</param>
        /// <param name="curve">line to return</param>
        private void LoadSpeechBananCurve(XmlNodeList curveNodes, ref XYPoint[] curve)
        {
            // i indexes the new array in step with the node enumeration.
            int i = 0;
            if (curveNodes != null && curveNodes.Count > 0)
            {
                // The array is sized from the node count, so every slot is filled by the loop.
                curve = new XYPoint[curveNodes.Count];

                foreach (XmlElement CurveNode in curveNodes)
                {
                    // Each XYData node must hold both X and Y, or the read throws. Values are
                    // parsed culture-invariantly.
                    curve[i] = new XYPoint(System.Xml.XmlConvert.ToDouble(XmlHelper.SelectSingleNode(CurveNode, "X").InnerText), System.Xml.XmlConvert.ToDouble(XmlHelper.SelectSingleNode(CurveNode, "Y").InnerText));
                    i++;
                }
            }
        }
    }
}
