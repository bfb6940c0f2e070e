/*
 * Holds the settings for an overlay of phoneme and sound markers: a font size, visibility flags
 * and two lists of items, each with Hz, dB, image text and a text-only flag. The constructor reads
 * these from an XML element: the root's attributes give the flags and font size, and each child
 * becomes an item that goes to the phoneme list when TextOnly is true and to the sound list
 * otherwise. SaveDataXML first raises the static Save event, then appends a new element holding
 * phoneme items and then sound items, and finally raises the instance Notify event.
 */
#region Using directives

using System;

using System.Collections.Generic;


using System.Xml;



using ZALNERO.Common.XmlTools;

#endregion



namespace ZALNERO.AUD.SettingsData

{
    #region PhonemesSoundOverlaySetup



    public class PhonemesSoundOverlaySetup

    {

        public delegate void NotifyDataChanged();

        public event NotifyDataChanged Notify;

        public delegate void SaveDelegate();

        /// <summary>
        /// Static, so one subscription hears saves from every instance; it is raised before
        /// anything is written, so values a handler changes are included in the output.
        /// </summary>
        public static event SaveDelegate Save;

        /// <summary>
        /// Kept when the parent is null or has no attributes.
        /// </summary>
        private int fontSize = 20;

        public int FontSize

        {

            get { return fontSize; }

            set { fontSize = value; }

        }

        private List<PhonemesSoundOverlaySetupItem> dataPhonemes = new List<PhonemesSoundOverlaySetupItem>();

        public List<PhonemesSoundOverlaySetupItem> DataPhonemes

        {

            get { return dataPhonemes; }

            set { dataPhonemes = value; }

        }

        private List<PhonemesSoundOverlaySetupItem> dataSound = new List<PhonemesSoundOverlaySetupItem>();

        public List<PhonemesSoundOverlaySetupItem> DataSound

        {

            get { return dataSound; }

            set { dataSound = value; }

        }

        private bool showPhonemes;

        public bool ShowPhonemes

        {

            get { return showPhonemes; }

            set { showPhonemes = value; }

        }



        private bool showSound;

        public bool ShowSound

        {

            get { return showSound; }

            set { showSound = value; }

        }



        /// <summary>
        /// SaveDataXML writes this flag, not ShowPhonemes; the constructor sets both from one
        /// attribute, but a later change to ShowPhonemes alone is not saved (the same holds for
        /// ShowSoundData).
        /// </summary>
        private bool showPhonemesData;

        public bool ShowPhonemesData

        {

            get { return showPhonemesData; }

            set { showPhonemesData = value; }

        }



        private bool showSoundData;



        public bool ShowSoundData

        {

            get { return showSoundData; }

            set { showSoundData = value; }

        }



        public PhonemesSoundOverlaySetup(XmlElement parent)

        {

            // A null element leaves FontSize 20, all flags false and both lists empty.
            if (parent == null) { return; }



            XmlAttributeCollection attCol = parent.Attributes;

            // If the element has any attributes, all three must be present: a missing one gives a
            // null from the indexer and throws on InnerText, and Convert.ToBoolean throws on text
            // other than "true" or "false" in any case.
            if (attCol.Count > 0)

            {

                showPhonemesData = ShowPhonemes = System.Convert.ToBoolean(attCol["ShowPhonemes"].InnerText);

                showSoundData = ShowSound = System.Convert.ToBoolean(attCol["ShowSound"].InnerText);

                FontSize = System.Convert.ToInt32(attCol["FontSize"].InnerText);

            }



            XmlNodeList xmlNodeList = parent.ChildNodes;

            PhonemesSoundOverlaySetupItem PSOSI = null;

            // Every child node is read as an item, so a child lacking any of the four item
            // attributes throws.
            for (int i = 0; i < xmlNodeList.Count; i++)

            {

                PSOSI = new PhonemesSoundOverlaySetupItem(xmlNodeList[i]);

                // Items with an empty Image attribute are dropped and never reach either list.
                if (!string.IsNullOrEmpty(PSOSI.imagestring))

                {

                    if (PSOSI.textOnly)

                    {

                        dataPhonemes.Add(PSOSI);

                    }

                    else

                    {

                        dataSound.Add(PSOSI);

                    }

                }

            }

        }



        public void SaveDataXML(XmlElement parent)

        {

            if (Save != null) { Save(); };



            // A new element is appended on each call, so calling twice on one parent leaves two
            // overlay elements.
            XmlElement POSE = XmlHelper.AddElement(parent, "PhonemesSoundOverlay");

            POSE.SetAttribute("ShowPhonemes", ShowPhonemesData.ToString());

            POSE.SetAttribute("ShowSound", ShowSoundData.ToString());

            POSE.SetAttribute("FontSize", FontSize.ToString());

            XmlElement POSI;

            // Both lists share one element name; the TextOnly attribute alone routes each item
            // back to its list on reload.
            foreach (PhonemesSoundOverlaySetupItem x in dataPhonemes)

            {

                POSI = XmlHelper.AddElement(POSE, "PhonemesSoundOverlayItem");

                POSI.SetAttribute("Hz", x.hz.ToString());

                POSI.SetAttribute("dB", x.db.ToString());

                POSI.SetAttribute("Image", x.imagestring);

                POSI.SetAttribute("TextOnly", x.textOnly.ToString());

            }

            foreach (PhonemesSoundOverlaySetupItem x in dataSound)

            {

                POSI = XmlHelper.AddElement(POSE, "PhonemesSoundOverlayItem");

                POSI.SetAttribute("Hz", x.hz.ToString());

                POSI.SetAttribute("dB", x.db.ToString());

                POSI.SetAttribute("Image", x.imagestring);

                POSI.SetAttribute("TextOnly", x.textOnly.ToString());

            }

            if (Notify != null) { Notify(); }

        }

    }



    #endregion



    /// <summary>
    /// One overlay marker; the parameterless constructor leaves hz and db at 0, textOnly false and
    /// imagestring null.
    /// </summary>
    public class PhonemesSoundOverlaySetupItem

    {

        public int hz;

        public int db;

        public bool textOnly;

        public string imagestring;

        public PhonemesSoundOverlaySetupItem() { }

        /// <summary>
        /// Hz and dB must be integer text and TextOnly boolean text, or Convert throws; a missing
        /// attribute throws on InnerText.
        /// </summary>
        public PhonemesSoundOverlaySetupItem(XmlNode parent)

        {

            if (parent == null) { return; }

            XmlAttributeCollection xAC = parent.Attributes;

            hz = System.Convert.ToInt32(xAC["Hz"].InnerText);

            db = System.Convert.ToInt32(xAC["dB"].InnerText);

            imagestring = xAC["Image"].InnerText;

            textOnly = System.Convert.ToBoolean(xAC["TextOnly"].InnerText);

        }

    }

}
