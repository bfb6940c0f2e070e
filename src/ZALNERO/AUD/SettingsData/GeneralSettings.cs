/*
 * Holds the general application settings in memory and copies them to and from the children of an
 * /AUDSettings/Settings XML element. Two LoadSettings overloads parse those children into fields.
 * The XmlDocument overload also reads the patient-response count, word and reliability lists,
 * free-field descriptions and routing default. Two SaveSettings overloads write the fields back:
 * one rebuilds the Settings element of a caller's document, the other edits the document from
 * LoadAUDSettingsFile and saves it under the root path LoadSettings(string) recorded. Loads and
 * saves all blank the sound folder when it is missing or cannot be listed, and most failures come
 * back as a plain Exception.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Ixtador.Spirit.ClinicInformation;
using log4net;
using ZALNERO.Common.XmlTools;
using AUDCommonCE.Enums;

namespace ZALNERO.AUD.SettingsData
{
    public class GeneralSettings
    {
        /// <summary>
        /// Static, so one logger is shared by every instance; it is obtained for the CommonSetup
        /// type, so entries appear under that logger's name.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(typeof(CommonSetup));
        /// <summary>
        /// Null until a load finds a ReportTemplates element or a caller assigns one;
        /// SaveSettings(XmlDocument) writes an empty ReportTemplates element while it is null.
        /// </summary>
        private XmlElement reportTemplatesElement = null;
        /// <summary>
        /// Guid.Empty means no protocol; the property setter ignores attempts to store it.
        /// </summary>
        private Guid lastActiveProtocol = Guid.Empty;
        /// <summary>
        /// Empty string is also the value the load and save methods fall back to when the folder
        /// does not exist or cannot be listed.
        /// </summary>
        private string soundFileFolder = "";

        // WPF Changes
        private Dictionary<string, string> functionKeyShortcuts = new Dictionary<string, string>();
        /// <summary>
        /// Only held in memory: none of the load or save methods read or write this dictionary.
        /// </summary>
        private Dictionary<string, string> reportTemplatesElementsWPF = new Dictionary<string, string>();

        ////Added for WPF 
        private string symbolScheme = "SymbolsNET.bmp";
        /// <summary>
        /// StandardTone and StandardSpeech keep these defaults until set in code, because no load
        /// or save method here reads or writes them.
        /// </summary>
        private string standardTone = "ANSI";
        private string standardSpeech = "ANSI";

        /// <summary>
        /// Replaced on load by a case-insensitive parse of the FilterMode element.
        /// </summary>
        private FilterMode filterMode = FilterMode.ANSISPEC;
        private bool akuwinCompatibility = false;
        // 1.2.945.0  - Set the TesterSettings to be off (value -1) by default
        private int testerSettings = -1;
        /// <summary>
        /// Like testerSettings, not touched by any load or save method here.
        /// </summary>
        private string tester = "";

        /// <summary>
        /// Written as "false" or "true" by both SaveSettings overloads, but read by neither load.
        /// </summary>
        private bool protectSettings = false;
        /// <summary>
        /// Only LoadSettings(XmlDocument) and SaveSettings(XmlDocument) carry this value; the
        /// string load and the parameterless save leave it alone.
        /// </summary>
        private PatientResponsesAvailable numberOfPatientResponse = PatientResponsesAvailable.TWO;
        /// <summary>
        /// Set only by LoadSettings(string); until then it is empty and the settings file path
        /// starts at "\Aud\UserSettings.xml".
        /// </summary>
        private string applicationRootPath = "";

        /// <summary>
        /// Defaults to 0, which is also what LoadSettings(XmlDocument) stores when the
        /// FreeFieldRoutingDefault element is absent.
        /// </summary>
        public int FreeFieldRoutingDefault { get; set; }

        /// <summary>
        /// Starts with exactly four entries so the FreeField1..4 properties can index slots 0 to 3
        /// directly.
        /// </summary>
        private IList<string> speakerDescriptions = new List<string>() { string.Empty, 
                                                                          string.Empty, 
                                                                          string.Empty, 
                                                                          string.Empty };
        /// <summary>
        /// Exposes the live list, so edits made through it show in the FreeField properties;
        /// removing items would make those properties index past the end.
        /// </summary>
        public IList<string> SpeakerDescriptions
        {
            get { return this.speakerDescriptions; }
        }

        /// <summary>
        /// Slot 0 of speakerDescriptions; FreeField2..4 map to slots 1, 2 and 3 in the same way.
        /// </summary>
        public string FreeField1Description
        {
            get { return this.speakerDescriptions[0]; }
            set { this.speakerDescriptions[0] = value; }
        }

        public string FreeField2Description
        {
            get { return this.speakerDescriptions[1]; }
            set { this.speakerDescriptions[1] = value; }
        }

        public string FreeField3Description
        {
            get { return this.speakerDescriptions[2]; }
            set { this.speakerDescriptions[2] = value; }
        }

        public string FreeField4Description
        {
            get { return this.speakerDescriptions[3]; }
            set { this.speakerDescriptions[3] = value; }
        }

        ////Added for WPF 
        private List<string> wordList = null;
        private List<string> reliability = null;

        /// <summary>
        /// Gives both lists a value so WordList, Reliability and SaveSettings(XmlDocument) can
        /// enumerate them before any load.
        /// </summary>
        public GeneralSettings()
        {
            wordList = new List<string>();
            reliability = new List<string>();
        }

        /// <summary>
        /// Returns a newly created XmlDocument with no content; it does not open UserSettings.xml,
        /// so callers edit and save whatever this returns.
        /// </summary>
        private XmlDocument LoadAUDSettingsFile()
        {
            XmlDocument xmlDoc = new XmlDocument();

            return xmlDoc;
        }

        /// <summary>
        /// Writes the whole document to the settings file under the recorded root, replacing what
        /// was there.
        /// </summary>
        private void SaveAUDSettingsFile(XmlDocument xmlDoc)
        {
            try
            {
                // Example: root "C:\App" gives "C:\App\Aud\UserSettings.xml"; with no prior
                // LoadSettings(string) the root is empty.
                xmlDoc.Save(this.applicationRootPath + @"\Aud\UserSettings.xml");
            }
            catch (IOException e)
            {
                // Both handlers log the original exception with its stack, then rethrow a plain
                // Exception carrying only the message, so callers lose the original type.
                log.Error("Error: Could not save data. Disk error: " + e.Message, e);
                throw new Exception(e.Message);
            }
            catch (Exception e)
            {
                log.Error("Error: Unknown error occured while loading settings file: " + e.Message, e);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns the live list; callers add or remove words through it because assignment is
        /// refused.
        /// </summary>
        public IList<string> WordList
        {
            get
            {
                return this.wordList;
            }
            set
            {
                // Replacing the list is not allowed; LoadSettings(XmlDocument) swaps the backing
                // list itself, so a reference taken before that load no longer tracks this
                // instance.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Same rules as WordList: the live reliability list is returned and the setter always
        /// throws.
        /// </summary>
        public IList<string> Reliability
        {
            get
            {
                return this.reliability;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Kept in memory only; no load or save method here reads or writes it.
        /// </summary>
        public int TesterSettings
        {
            get { return this.testerSettings; }
            set { this.testerSettings = value; }
        }

        public string Tester
        {
            get { return this.tester; }
            set { this.tester = value; }
        }

        /// <summary>
        /// The load and save methods go through this property, so their clearing to "" lands here.
        /// </summary>
        public string SoundFileFolder
        {
            get { return this.soundFileFolder; }
            set { this.soundFileFolder = value; }
        }

        /// <summary>
        /// Setting a non-empty GUID stores it and saves at once, unlike the other properties, which
        /// wait for SaveSettings.
        /// </summary>
        public Guid LastActiveProtocol
        {
            get
            {
                return this.lastActiveProtocol;
            }
            set
            {

                // Guid.Empty leaves the stored value unchanged and writes nothing.
                if (value != Guid.Empty)
                {
                    lastActiveProtocol = value;

                    // The field is updated before this work, so it keeps the new GUID even if the
                    // save below throws.
                    XmlDocument xmlDoc = this.LoadAUDSettingsFile();

                    try
                    {
                        // Absolute path, so it resolves from the document root whichever node is
                        // passed as context.
                        XmlElement xmlEle = XmlHelper.SelectSingleNode(xmlDoc.DocumentElement, "/AUDSettings/Settings/LastActiveProtocol");

                        if (xmlEle != null)
                        {
                            // A GUID string has no markup characters, so writing it as InnerXml
                            // stores the plain text, e.g. "3f2504e0-4f89-11d3-9a0c-0305e82c3301".
                            xmlEle.InnerXml = this.lastActiveProtocol.ToString();
                        }
                        else
                        {
                            log.Error("XPath Error: Could not load LastActiveProtocol.");
                        }
                    }
                    catch (FileNotFoundException e)
                    {
                        log.Error("Error: Could not load data. Disk error: " + e.Message, e);
                        // Rethrows as a plain Exception with the message only; the original is in
                        // the log entry above.
                        throw new Exception(e.Message);
                    }

                    try
                    {
                        // Runs even when the XPath lookup failed and only an error was logged, so
                        // the document is still written.
                        this.SaveAUDSettingsFile(xmlDoc);

                        log.Info("LastActiveProtocol (" + this.lastActiveProtocol.ToString() + ") Saved.");
                    }
                    catch (IOException e)
                    {
                        log.Error("Error: Could not save data. Disk error: " + e.Message, e);
                        throw new Exception(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The setter swaps the whole dictionary; later loads add into whichever dictionary is
        /// current and saves enumerate it.
        /// </summary>
        public Dictionary<string, string> FunctionKeyShortcuts
        {
            get { return this.functionKeyShortcuts; }
            set
            {
                this.functionKeyShortcuts = value;
            }
        }

        /// <summary>
        /// Holds an element that may belong to another document; the save methods import a deep
        /// copy before inserting it.
        /// </summary>
        public XmlElement ReportTemplatesElement
        {
            get { return this.reportTemplatesElement; }
            set
            {
                this.reportTemplatesElement = value;
            }
        }

        /// <summary>
        /// Persisted by none of the load or save methods.
        /// </summary>
        public Dictionary<string, string> ReportTemplatesElementsWPF
        {
            get { return this.reportTemplatesElementsWPF; }
            set
            {
                this.reportTemplatesElementsWPF = value;
            }
        }
        /// <summary>
        /// Loaded from the SymbolScheme element and saved from the backing field; the default names
        /// a bitmap file.
        /// </summary>
        public String SymbolScheme
        {
            get { return symbolScheme; }
            set { symbolScheme = value; }
        }
        /// <summary>
        /// Default "ANSI"; like StandardSpeech, it never goes to or comes from the XML.
        /// </summary>
        public String StandardTone
        {
            get { return standardTone; }
            set { standardTone = value; }
        }
        public String StandardSpeech
        {
            get { return standardSpeech; }
            set { standardSpeech = value; }
        }

        /// <summary>
        /// Saved as the enum name and parsed back ignoring case, so "ansispec" and "ANSISPEC" both
        /// load.
        /// </summary>
        public FilterMode FilterMode
        {
            get { return this.filterMode; }
            set { this.filterMode = value; }
        }

        /// <summary>
        /// Saved lowercase because XmlConvert.ToBoolean accepts "true", "false", "1" and "0" but
        /// rejects bool.ToString()'s "True".
        /// </summary>
        public bool AkuWinCompatibility
        {
            get { return this.akuwinCompatibility; }
            set { this.akuwinCompatibility = value; }
        }

        /// <summary>
        /// Loaded only by LoadSettings(XmlDocument), with a case-sensitive parse.
        /// </summary>
        public PatientResponsesAvailable NumberOfPatientResponse
        {
            get { return this.numberOfPatientResponse; }
            set { this.numberOfPatientResponse = value; }
        }

        /// <summary>
        /// Records the install path for later file saves, then fills fields from the document
        /// LoadAUDSettingsFile returns. Only FileNotFoundException is caught and rewrapped; parse
        /// errors (bad GUID, unknown enum name, bad boolean) propagate unchanged. Returns true on
        /// every normal exit, including when the Settings element is missing and only an error is
        /// logged.
        /// </summary>
        public bool LoadSettings(string installPath)
        {
            // Stored first so SaveAUDSettingsFile has its root even if the rest of the load fails.
            this.applicationRootPath = installPath;

            log.Info("Loading General Settings.");

            // Works on the document returned by LoadAUDSettingsFile.
            XmlDocument xmlDoc = this.LoadAUDSettingsFile();

            try
            {
                XmlElement xmlElement = XmlHelper.SelectSingleNode(xmlDoc.DocumentElement, "/AUDSettings/Settings");

                if (xmlElement != null)
                {

                    // Assigned to the field rather than the property so loading does not trigger
                    // the property's immediate save; a malformed GUID throws FormatException.
                    this.lastActiveProtocol =
                        new Guid(XmlHelper.SelectSingleNode(xmlElement, "LastActiveProtocol").InnerText);

                    // Stored before checking so the check below works on the raw file value and
                    // can clear it.
                    this.SoundFileFolder =
                        XmlHelper.SelectSingleNode(xmlElement, "SoundFileFolder").InnerText;

                    // A missing folder clears the setting; an existing one is probed by listing
                    // its .wav files, and any failure there also clears it.
                    if (!Directory.Exists(this.SoundFileFolder))
                    {
                        this.SoundFileFolder = "";
                    }
                    else
                    {
                        try
                        {
                            // The listing is only a probe for access errors such as missing
                            // permissions; the result is not kept.
                            string[] files = Directory.GetFiles(
                                this.SoundFileFolder,
                                "*.wav");
                        }
                        catch (Exception ex)
                        {
                            log.Error("Error loading Soundfilefolder: " + ex.Message);
                            // The error is logged without the exception object, and loading
                            // carries on with an empty folder.
                            this.SoundFileFolder = "";
                        }
                    }

                    // Only the element text is stored; this method does not check that the named
                    // symbol file exists.
                    SymbolScheme =
                        XmlHelper.SelectSingleNode(xmlElement, "SymbolScheme").InnerText;

                    // Case-insensitive parse; a name that matches no member throws
                    // ArgumentException.
                    FilterMode =
                        (FilterMode)Enum.Parse(
                            typeof(FilterMode),
                            XmlHelper.SelectSingleNode(xmlElement, "FilterMode").InnerText, true);

                    // Example: "1" or "true" gives true; "True" throws FormatException.
                    AkuWinCompatibility =
                        XmlConvert.ToBoolean(XmlHelper.SelectSingleNode(xmlElement, "AkuWinCompatibility").InnerText);


                    // Each ShortCut child supplies one Key/Value pair; entries are merged into the
                    // current dictionary, and existing keys the file lacks are kept.
                    XmlNodeList shortcutNodes = XmlHelper.SelectNodes(xmlElement, "ShortCutKeys/ShortCut");

                    foreach (XmlNode node in shortcutNodes)
                    {
                        string key = XmlHelper.SelectSingleNode((XmlElement)node, "Key").InnerText;
                        string value = XmlHelper.SelectSingleNode((XmlElement)node, "Value").InnerText;

                        if (key != null && value != null)
                        {
                            // Indexer assignment overwrites an existing key, so a repeated Key in
                            // the file or a second load into the same instance keeps the last value.
                            functionKeyShortcuts[key] = value;
                        }
                    }

                    // Keeps a reference into the loaded document, not a copy.
                    this.reportTemplatesElement = XmlHelper.SelectSingleNode(xmlElement, "ReportTemplates");

                    log.Info("General Settings Loaded.");
                }
                else
                {
                    log.Error("XPath Error: Could not read General Settings.");
                }
            }
            catch (FileNotFoundException e)
            {
                log.Error("Error: Could not load data. Disk error: " + e.Message, e);
                throw new Exception(e.Message);
            }

            // Reached after any handled or logged outcome; unhandled parse errors leave earlier
            // fields already changed.
            return true;
        }

        /// <summary>
        /// Fills fields from a caller-supplied document and reads more than the string overload:
        /// patient responses, the word and reliability lists, four free-field descriptions and the
        /// routing default. It neither changes the install path nor reads from disk itself. Error
        /// handling matches the string overload.
        /// </summary>
        public bool LoadSettings(XmlDocument xmlDoc)
        {

            try
            {
                // Absolute XPath, so the caller's document must have an AUDSettings root with a
                // Settings child or nothing is loaded.
                XmlElement xmlElement = XmlHelper.SelectSingleNode(xmlDoc.DocumentElement, "/AUDSettings/Settings");

                if (xmlElement != null)
                {

                    this.lastActiveProtocol =
                        new Guid(XmlHelper.SelectSingleNode(xmlElement, "LastActiveProtocol").InnerText);

                    this.SoundFileFolder =
                        XmlHelper.SelectSingleNode(xmlElement, "SoundFileFolder").InnerText;

                    if (!Directory.Exists(this.SoundFileFolder))
                    {
                        this.SoundFileFolder = "";
                    }
                    else
                    {
                        try
                        {
                            string[] files = Directory.GetFiles(
                                this.SoundFileFolder,
                                "*.wav");
                        }
                        catch (Exception ex)
                        {
                            log.Error("Error loading Soundfilefolder: " + ex.Message);
                            this.SoundFileFolder = "";
                        }
                    }


                    SymbolScheme =
                        XmlHelper.SelectSingleNode(xmlElement, "SymbolScheme").InnerText;

                    FilterMode =
                        (FilterMode)Enum.Parse(
                            typeof(FilterMode),
                            XmlHelper.SelectSingleNode(xmlElement, "FilterMode").InnerText, true);

                    AkuWinCompatibility =
                        XmlConvert.ToBoolean(XmlHelper.SelectSingleNode(xmlElement, "AkuWinCompatibility").InnerText);

                    // ignoreCase is false here, unlike FilterMode: "TWO" parses but "two" throws
                    // ArgumentException.
                    NumberOfPatientResponse =
                        (PatientResponsesAvailable)Enum.Parse(
                        typeof(PatientResponsesAvailable),
                        XmlHelper.SelectSingleNode(xmlElement, "NumberOfPatientResponse").InnerText, false);

                    XmlNodeList shortcutNodes = XmlHelper.SelectNodes(xmlElement, "ShortCutKeys/ShortCut");

                    foreach (XmlNode node in shortcutNodes)
                    {
                        string key = XmlHelper.SelectSingleNode((XmlElement)node, "Key").InnerText;
                        string value = XmlHelper.SelectSingleNode((XmlElement)node, "Value").InnerText;

                        if (key != null && value != null)
                        {
                            functionKeyShortcuts[key] = value;
                        }
                    }

                    // As with the string overload, the field points into the caller's document.
                    this.reportTemplatesElement = XmlHelper.SelectSingleNode(xmlElement, "ReportTemplates");

                    string word;
                    string rel;
                    XmlElement xmlElementWords = XmlHelper.SelectSingleNode(xmlElement, "WordList");
                    XmlElement xmlElementReliability = XmlHelper.SelectSingleNode(xmlElement, "Reliability");
                    // A new list replaces the old one, so words from a previous load are dropped
                    // rather than merged.
                    this.wordList = new List<string>();
                    XmlNodeList xmlNod = XmlHelper.SelectNodes(xmlElementWords, "Item");
                    // Each child node of the WordList element adds its InnerText, whatever its
                    // name.
                    foreach (XmlNode xmlNode in xmlElementWords)
                    {
                        try
                        {
                            word = xmlNode.InnerText;
                            this.wordList.Add(word);
                        }
                        catch
                        {
                        }
                    }

                    // Rebuilt the same way from the Item children of Reliability; a failure on one
                    // item is swallowed and the rest continue.
                    this.reliability = new List<string>();
                    XmlNodeList xmlRel = XmlHelper.SelectNodes(xmlElementReliability, "Item");
                    foreach (XmlNode xmlNode in xmlRel)
                    {
                        try
                        {
                            rel = xmlNode.InnerText;
                            this.reliability.Add(rel);
                        }
                        catch
                        { }
                    }



                    // A missing FFn element sets that description to an empty string, so older
                    // files without these fields still load.
                    this.FreeField1Description = XmlHelper.SelectSingleNode(xmlElement, "FF1Description") == null ? string.Empty : XmlHelper.SelectSingleNode(xmlElement, "FF1Description").InnerText;
                    this.FreeField2Description = XmlHelper.SelectSingleNode(xmlElement, "FF2Description") == null ? string.Empty : XmlHelper.SelectSingleNode(xmlElement, "FF2Description").InnerText;
                    this.FreeField3Description = XmlHelper.SelectSingleNode(xmlElement, "FF3Description") == null ? string.Empty : XmlHelper.SelectSingleNode(xmlElement, "FF3Description").InnerText;
                    this.FreeField4Description = XmlHelper.SelectSingleNode(xmlElement, "FF4Description") == null ? string.Empty : XmlHelper.SelectSingleNode(xmlElement, "FF4Description").InnerText;
                    // Missing element gives 0; present text goes through int.Parse, so "2" gives 2
                    // and "two" throws FormatException.
                    this.FreeFieldRoutingDefault = XmlHelper.SelectSingleNode(xmlElement, "FreeFieldRoutingDefault") == null ? 0 : int.Parse(XmlHelper.SelectSingleNode(xmlElement, "FreeFieldRoutingDefault").InnerText);

                    log.Info("General Settings Loaded.");
                }
                else
                {
                    log.Error("XPath Error: Could not read General Settings.");
                }
            }
            catch (FileNotFoundException e)
            {
                log.Error("Error: Could not load data. Disk error: " + e.Message, e);
                throw new Exception(e.Message);
            }



            return true;
        }

        /// <summary>
        /// Rewrites the Settings element of a caller-supplied document in memory; the caller saves
        /// the document. The element is cleared and rebuilt, so only what this method writes
        /// survives, and any failure is rethrown as a plain Exception without logging.
        /// </summary>
        public void SaveSettings(XmlDocument xmlDoc)
        {

            try
            {
                // If Settings exists, its children and attributes are removed; otherwise one is
                // added under the AUDSettings root.
                XmlElement xmlEleSettings = XmlHelper.SelectSingleNode(xmlDoc.DocumentElement, "/AUDSettings/Settings");

                if (xmlEleSettings != null)
                {
                    xmlEleSettings.RemoveAll();
                }
                else
                {
                    XmlElement xmlTmp = XmlHelper.SelectSingleNode(xmlDoc.DocumentElement, @"/AUDSettings");
                    xmlEleSettings = XmlHelper.AddElement(xmlTmp, "Settings");
                }

                if (xmlEleSettings != null)
                {
                    // Arguments are evaluated left to right, so AddElement adds the new element
                    // before SelectSingleNode looks it up.
                    xmlEleSettings.ReplaceChild(
                    XmlHelper.AddElement(
                    xmlEleSettings, "LastActiveProtocol", this.LastActiveProtocol.ToString()),
                    XmlHelper.SelectSingleNode(xmlEleSettings, "LastActiveProtocol"));

                    // Saving applies the same folder check as loading, so it can blank
                    // SoundFileFolder on this instance before it is written.
                    if (!Directory.Exists(this.SoundFileFolder))
                    {
                        this.SoundFileFolder = "";
                    }
                    else
                    {
                        try
                        {
                            string[] files = Directory.GetFiles(
                                this.SoundFileFolder,
                                "*.wav");
                        }
                        catch (Exception ex)
                        {
                            log.Error("Error loading Soundfilefolder: " + ex.Message);
                            this.SoundFileFolder = "";
                        }
                    }

                    // Writes the folder after the check above, so a folder that vanished is saved
                    // as an empty string.
                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "SoundFileFolder", this.SoundFileFolder),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "SoundFileFolder"));

                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "SymbolScheme", this.symbolScheme),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "SymbolScheme"));

                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "FilterMode", this.FilterMode.ToString()),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "FilterMode"));

                    // Lowercase so the XmlConvert.ToBoolean read in the loads accepts it.
                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "AkuWinCompatibility", this.AkuWinCompatibility.ToString().ToLower()),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "AkuWinCompatibility"));

                    // Written from the private field, which nothing in this class changes after
                    // its false initializer.
                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "ProtectSettings", this.protectSettings.ToString().ToLower()),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "ProtectSettings"));

                    // Saved as the enum member name, matching the case-sensitive parse in
                    // LoadSettings(XmlDocument).
                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "NumberOfPatientResponse", this.NumberOfPatientResponse.ToString()),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "NumberOfPatientResponse"));

                    // The old element is looked up before the new one is added so the two can be
                    // told apart.
                    XmlElement oldShortCutKeysElem = XmlHelper.SelectSingleNode(xmlEleSettings, "ShortCutKeys");
                    XmlElement shortCutKeysElem = XmlHelper.AddElement(xmlEleSettings, "ShortCutKeys");

                    // Only replaced when one already existed; otherwise the new element just stays
                    // appended.
                    if (oldShortCutKeysElem != null) xmlEleSettings.ReplaceChild(shortCutKeysElem, oldShortCutKeysElem);

                    // One ShortCut element with Key and Value children per dictionary entry, the
                    // shape both loads read.
                    foreach (KeyValuePair<string, string> dictionaryEntry in functionKeyShortcuts)
                    {
                        XmlElement item = XmlHelper.AddElement(shortCutKeysElem, "ShortCut");
                        XmlHelper.AddElement(item, "Key", dictionaryEntry.Key);
                        XmlHelper.AddElement(item, "Value", dictionaryEntry.Value);
                    }

                    // A null template element still leaves an empty ReportTemplates element in the
                    // output.
                    if (this.reportTemplatesElement != null)
                    {
                        // Deep import into the target document, because ReplaceChild requires a
                        // node owned by the same document.
                        XmlNode reportTemplates = xmlDoc.ImportNode(this.reportTemplatesElement, true);

                        // Adds a placeholder when none exists, so ReplaceChild has an element to
                        // swap out.
                        if (XmlHelper.SelectSingleNode(xmlEleSettings, "ReportTemplates") == null)
                        {
                            XmlHelper.AddElement(xmlEleSettings, "ReportTemplates");
                        }
                        xmlEleSettings.ReplaceChild(reportTemplates,
                            XmlHelper.SelectSingleNode(xmlEleSettings, "ReportTemplates"));

                    }
                    else
                    {
                        // Keeps the element present even with no templates.
                        XmlHelper.AddElement(xmlEleSettings, "ReportTemplates");
                    }

                    // Each word becomes an Item child; LoadSettings(XmlDocument) reads the child
                    // nodes back as text.
                    XmlElement xmlEleCap = XmlHelper.AddElement(xmlEleSettings, "WordList");
                    foreach (string word in this.wordList)
                    {
                        XmlElement xmlItem = XmlHelper.AddElement(xmlEleCap, "Item");
                        xmlItem.InnerText = word;
                    }

                    XmlElement xmlReli = XmlHelper.AddElement(xmlEleSettings, "Reliability");
                    foreach (string rel in this.reliability)
                    {
                        XmlElement xmlItemRel = XmlHelper.AddElement(xmlReli, "Item");
                        xmlItemRel.InnerText = rel;
                    }

                    // Free-field descriptions and the routing default are written last, as plain
                    // elements that load reads back with defaults when absent.
                    XmlHelper.AddElement(xmlEleSettings, "FF1Description").InnerText = this.FreeField1Description;
                    XmlHelper.AddElement(xmlEleSettings, "FF2Description").InnerText = this.FreeField2Description;
                    XmlHelper.AddElement(xmlEleSettings, "FF3Description").InnerText = this.FreeField3Description;
                    XmlHelper.AddElement(xmlEleSettings, "FF4Description").InnerText = this.FreeField4Description;
                    // Written with ToString, which int.Parse on load reads back.
                    XmlHelper.AddElement(xmlEleSettings, "FreeFieldRoutingDefault").InnerText = this.FreeFieldRoutingDefault.ToString();
                }
            }

            catch (Exception e)
            {
                // Any failure, including XPath or DOM errors, becomes a plain Exception with only
                // the message.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Updates existing child elements in the document from LoadAUDSettingsFile, without
        /// clearing Settings, then writes it to UserSettings.xml. It writes fewer values than
        /// SaveSettings(XmlDocument): no patient responses, word lists or free fields.
        /// </summary>
        public void SaveSettings()
        {
            log.Info("Saving General Settings.");

            // The document that gets edited and saved is whatever LoadAUDSettingsFile returns.
            XmlDocument xmlDoc = this.LoadAUDSettingsFile();

            try
            {
                XmlElement xmlEleSettings = XmlHelper.SelectSingleNode(xmlDoc.DocumentElement, "/AUDSettings/Settings");

                // When Settings is missing, nothing is edited, but the document is still saved
                // below.
                if (xmlEleSettings != null)
                {
                    // Same left-to-right argument order as in SaveSettings(XmlDocument).
                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "LastActiveProtocol", this.LastActiveProtocol.ToString()),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "LastActiveProtocol"));


                    if (!Directory.Exists(this.SoundFileFolder))
                    {
                        this.SoundFileFolder = "";
                    }
                    else
                    {
                        try
                        {
                            string[] files = Directory.GetFiles(
                                this.SoundFileFolder,
                                "*.wav");
                        }
                        catch (Exception ex)
                        {
                            log.Error("Error loading Soundfilefolder: " + ex.Message);
                            this.SoundFileFolder = "";
                        }
                    }


                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "SoundFileFolder", this.SoundFileFolder),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "SoundFileFolder"));

                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "SymbolScheme", this.symbolScheme),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "SymbolScheme"));

                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "FilterMode", this.FilterMode.ToString()),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "FilterMode"));

                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "AkuWinCompatibility", this.AkuWinCompatibility.ToString().ToLower()),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "AkuWinCompatibility"));

                    // Written from the field that keeps its false initializer.
                    xmlEleSettings.ReplaceChild(
                        XmlHelper.AddElement(
                        xmlEleSettings, "ProtectSettings", this.protectSettings.ToString().ToLower()),
                        XmlHelper.SelectSingleNode(xmlEleSettings, "ProtectSettings"));

                    // The old ShortCutKeys element is looked up before a fresh one is added, so
                    // the fresh one can replace it.
                    XmlElement oldShortCutKeysElem = XmlHelper.SelectSingleNode(xmlEleSettings, "ShortCutKeys");
                    XmlElement shortCutKeysElem = XmlHelper.AddElement(xmlEleSettings, "ShortCutKeys");

                    xmlEleSettings.ReplaceChild(shortCutKeysElem, oldShortCutKeysElem);

                    foreach (KeyValuePair<string, string> dictionaryEntry in functionKeyShortcuts)
                    {
                        XmlElement item = XmlHelper.AddElement(shortCutKeysElem, "ShortCut");
                        XmlHelper.AddElement(item, "Key", dictionaryEntry.Key);
                        XmlHelper.AddElement(item, "Value", dictionaryEntry.Value);
                    }

                    // The stored template element is deep-imported into this document before it
                    // replaces the existing ReportTemplates child.
                    System.Xml.XmlNode reportTemplates = xmlDoc.ImportNode(this.reportTemplatesElement, true);

                    xmlEleSettings.ReplaceChild(reportTemplates,
                        XmlHelper.SelectSingleNode(xmlEleSettings, "ReportTemplates"));

                }
            }
            catch (FileNotFoundException e)
            {
                log.Error("Error: Could not load data. Disk error: " + e.Message, e);
                throw new Exception(e.Message);
            }

            // Runs after the edit step whether or not Settings was found; SaveAUDSettingsFile
            // already wraps its failures as plain Exceptions.
            try
            {
                this.SaveAUDSettingsFile(xmlDoc);

                log.Info("General Settings Saved.");
            }
            catch (IOException e)
            {
                log.Error("Error: Could not save data. Disk error: " + e.Message, e);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Replaces a GlobalSelection.xml file in a fixed Symbols folder under the roaming
        /// application-data directory with a new document whose Settings root holds one Selected
        /// element with text p.
        /// </summary>
        private void WriteGlobalSymbolSelection(string p)
        {
            // Joined to the application-data path by plain string concatenation, so this relative
            // part must start with a backslash.
            string symbolPath = @"\Interacoustics\Common\Symbols";
            string commonPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            try
            {
                // The old file is deleted first so the save below always writes a fresh file.
                if (File.Exists(commonPath + symbolPath + @"\GlobalSelection.xml"))
                {
                    File.Delete(commonPath + symbolPath + @"\GlobalSelection.xml");
                }

                XmlDocument xmlDoc = new XmlDocument();

                // Replaces the empty document created above; any exception in this block is
                // swallowed and the caller gets no signal.
                xmlDoc = XmlHelper.CreateDocument("Settings");
                XmlHelper.AddElement(xmlDoc.DocumentElement, "Selected", p);
                xmlDoc.Save(commonPath + symbolPath + @"\GlobalSelection.xml");
            }
            catch (Exception)
            {
            }
        }

    }
}
