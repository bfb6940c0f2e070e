/*
 * Validates XML commands against a schema, turns them into Command objects and runs their sub
 * commands in list order against the device's remote test logic. Progress and results are
 * published through the event aggregator when one was given. TryExecuteCommand is the entry point:
 * SetCommand validates and loads currentCommand, then ExecuteCommand dispatches each sub command
 * by its type and finally publishes either the collected query answers or a NoErr status. Channel,
 * wave file and patient commands change device state, while query commands read it back into
 * ReturnQueryCommands. DeviceManager must be set before anything runs, because its setter wires up
 * remoteLogic and the playback-ended callback that ends the wait after speech playback.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using AUDCommonCE.Enums;

using IXTADOR.RemoteAudFramework.Events;
using IXTADOR.RemoteAudFramework.IXTADOR.RemoteConnection;
using IXTADOR.RemoteAudFramework.Models;
using IXTADOR.RemoteAudFramework.RemoteCommands.Commands;
using IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil;
using IXTADOR.RemoteAudFramework.enums;

using log4net;

using Microsoft.Practices.Prism.PubSubEvents;

using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Auxiliary;

using SignalType = ZALNERO.Common.GeneralHardware.Audiometer.SignalType;
using Channel = IXTADOR.RemoteAudFramework.enums.Channel;
using System.Xml;
using AUDCommonCE;

#endregion

namespace IXTADOR.RemoteAudFramework.RemoteCommands
{
    /// <summary>
    /// Execute commands and broadcast results
    /// </summary>
    public class CommandInvoker : ICommandInvoker
    {
        /// <summary>
        /// Result codes returned by TryExecuteCommand; 0 is success, and CommandQueue publishes any
        /// positive code as the command's failure status.
        /// </summary>
        private const int NoErr = 0;
        private const int GeneralError = 1;
        private const int InvalidCommand = 3;

        /// <summary>
        /// Codes for the wave file failures, each produced by catching the matching exception
        /// thrown from ExecuteWaveFileCommand.
        /// </summary>
        private const int CdNotFound = 100;
        private const int WavefileNotFound = 101;
        private const int CdNotSet = 102;
        private const int WordlistNotSet = 103;

        /// <summary>
        /// Last frequency taken from a FrequencySignal node in ExecuteChannelCommand; it stays -1
        /// until one arrives.
        /// </summary>
        private int frequency = -1;

        private ICommandController commandController;
        private CommandValidator commandValidator;
        /// <summary>
        /// Set by SetCommand and read by ExecuteCommand and broadcastState; an invalid command does
        /// not replace it, so it still holds the last valid command.
        /// </summary>
        private Command currentCommand;
        /// <summary>
        /// Is -1 whenever no valid command is loaded, because it is reset at construction and at
        /// the start of each SetCommand.
        /// </summary>
        private int currentCommandId;
        private IAudiometer audiometer;
        private RemoteAudiometer remoteAud;

        private IDeviceManager deviceManager;
        private RemoteTestLogic remoteLogic;

        //Sub commands returned by query commands
        private readonly List<SubCommand> ReturnQueryCommands = new List<SubCommand>(); 

        private SignalType signalType;
        private IEventAggregator eventAggregator;
        private ILog logger = LogManager.GetLogger(typeof(CommandInvoker));
        /// <summary>
        /// True while the current channel command selected a speech signal; it gates both the busy
        /// wait in ExecuteCommand and the PlaybackEndedEvent publish in AudiometerOnPlayBackEnded.
        /// </summary>
        private bool isSpeechPlayBack;

        #region Constructors

        /// <summary>
        /// Without an event aggregator every Broadcast method and the playback-ended publish do
        /// nothing, and callers see only the returned codes.
        /// </summary>
        public CommandInvoker(string xsd, bool isStringData=false)
        {
            commandController = new CommandController();
            commandValidator = new CommandValidator(xsd, isStringData);
            currentCommandId = -1;
        }

        public CommandInvoker(string xsd, IEventAggregator aeventAggregator, bool isStringData = false)
        {
            commandController = new CommandController();
            commandValidator = new CommandValidator(xsd, aeventAggregator, isStringData);
            eventAggregator = aeventAggregator;
            currentCommandId = -1;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Retrieves the id of the command that is currently being processed
        /// </summary>
        public int CurrentCommandId
        {
            get { return currentCommandId;  }
        }

        /// <summary>
        /// Static, so every CommandInvoker shares this flag; volatile, so a write from the
        /// playback-ended callback is seen by the spinning loop in ExecuteCommand rather than a
        /// cached value.
        /// </summary>
        private static volatile bool waitForCallback;
        private static bool WaitForCallback
        {
            get
            {
                return waitForCallback;
            }
            set { waitForCallback = value; }
        }

        public bool IsSpeech { get; set; }

        /// <summary>
        /// CD and word list of the last wave file command that passed all checks; later wave file
        /// commands that omit them fall back to these values.
        /// </summary>
        private string WaveFileCd { get; set; }

        private string WaveFileWordList{ get; set; }

        #endregion

        #region Implementation of ICommandInvoker

        /// <summary>
        /// Configure and Hook Up Device for Remote Control
        /// </summary>
        public IDeviceManager DeviceManager
        {
            get { return deviceManager;}
            // Setting the device manager runs Configure at once, so the value must be non-null and
            // must expose RemoteLogic.
            set
            {
                deviceManager = value;
                Configure();
            }
        }

        /// <summary>
        /// Caches the remote test logic, hands it the event aggregator, and subscribes to playback
        /// end so that speech playback can release the wait in ExecuteCommand.
        /// </summary>
        private void Configure()
        {
            logger.Info("Configure");

            remoteLogic = deviceManager.RemoteLogic;
            remoteLogic.EventAggregator = eventAggregator;
            remoteLogic.Audiometer.PlayBackEnded += AudiometerOnPlayBackEnded;
        }

        private void AudiometerOnPlayBackEnded()
        {
            logger.Info("AudiometerOnPlayBackEnded");
            // Only a speech presentation waits for this callback; for any other stimulus the event
            // is ignored here.
            if (isSpeechPlayBack)
            {
                WaitForCallback = false;
                if (eventAggregator != null)
                {
                    eventAggregator.GetEvent<PlaybackEndedEvent>().Publish(true);
                }
            }
        }

        /// <summary>
        /// Configure Generic Settings for Command Validation
        /// </summary>
        /// <param name="isSpeech"></param>
        public void ConfigureDefaults(bool isSpeech)
        {
            logger.Info("ConfigureDefaults");

            IsSpeech = isSpeech;
        }

        /// <summary>
        /// Validate and attempt to execute a command 
        /// </summary>
        /// <param name="command"></param>
        /// <returns>state NoErr or other error</returns>
        public int TryExecuteCommand(XDocument command)
        {
            // Starts as GeneralError so that a false from ExecuteCommand and an unexpected
            // exception both end with code 1.
            int errCode = GeneralError;
            BroadcastStatus("Attempting command validation");

            logger.Info("TryExecuteCommand");

            try
            {
                // An invalid command returns 3 straight away, without writing the failure log
                // below.
                if (SetCommand(command))
                {
                    if (ExecuteCommand())
                    {
                        BroadcastStatus("Command Executed");
                        logger.Info("TryExecuteCommand Pass");
                        return NoErr;
                    }
                }
                else
                {
                    return InvalidCommand;
                }
            }
            catch (CdNotFoundException)
            {
                // Each known wave file exception maps to its own code; any other exception is
                // logged along with the command XML and keeps GeneralError.
                errCode = CdNotFound;
            }
            catch (WaveFileNotFoundException)
            {
                errCode = WavefileNotFound;
            }
            catch (CdNotSetException)
            {
                errCode = CdNotSet;
            }
            catch (WordListNoSetException)
            {
                errCode = WordlistNotSet;
            }
            catch (Exception ex)
            {
                logger.ErrorFormat(" Exception executing command: {0}", ex);
                logger.ErrorFormat(" The error is as follows: {0}",command);
                
            }

            logger.Error("TryExecuteCommand failed");
            return errCode;
        }

        /// <summary>
        /// Validate a Command
        /// </summary>
        /// <param name="command"></param>
        /// <returns>True is Valid, False if not</returns>
        public bool PreValidateCommand(XDocument command)
        {
            // Runs only the schema check, without loading the command or touching the current one;
            // CommandQueue calls it before queuing.
            return commandValidator.ValidateCommand(command);
        }

        #endregion

        #region Set Command Methods

        /// <summary>
        /// Validates and Sets the Current Command to be executed
        /// </summary>
        /// <param name="command"></param>
        /// <returns>True is valid Command, False if invalid</returns>
        public bool SetCommand(XDocument command)
        {
            // Cleared first so that, if validation fails, CurrentCommandId reads -1 and the
            // queue's failure status carries that id.
            currentCommandId = -1;

            //report status
            BroadcastStatus(command.ToString()); 

            var res = commandValidator.ValidateCommand(command);

            if( res )
            {
                BroadcastStatus("Command Validated");
                // The factory is called only after schema validation has passed.
                currentCommand = commandController.LoadCommand(command);
                currentCommandId = currentCommand.ID;
            }
            else
            {
                BroadcastStatus("Command Not Valid");
                logger.Error("Command Not Valid");
            }

            return res;
        }
        #endregion
        #region Execute Commands

        /// <summary>
        /// Executes the current command that is loaded in this instance of the command
        /// invoker.  The calling client must ensure that a command is loaded before 
        /// attempting to execute a command.
        /// </summary>
        /// <returns>
        /// True if command executed successfully, False if an error occurs
        /// </returns>
        public bool ExecuteCommand()
        {

            // Query results from the previous command are discarded, so each reply holds only this
            // command's answers.
            ReturnQueryCommands.Clear();

            // Sub commands run one after another in list order, on the calling thread.
            foreach (var subCommand in currentCommand.SubCommandList)
            {
                if (subCommand is ChannelCommand)
                {
                    ExecuteChannelCommand(subCommand);
                    // For speech with present set to true, ExecuteChannelCommand has raised
                    // WaitForCallback; this loop spins until AudiometerOnPlayBackEnded clears it,
                    // so the next sub command starts only after playback ends.
                    if (isSpeechPlayBack)
                    {
                        while (WaitForCallback)
                        {
                        }
                    }
                }
                else if (subCommand is Delay)
                {
                    ExecuteDelay(subCommand);
                }
                else if (subCommand is QueryCommand) //Query commands must be in single command for now
                {
                    ExecuteQueryCommand(subCommand);
                }
                else if (subCommand is WaveFile)
                {
                    ExecuteWaveFileCommand(subCommand);
                }
                else if (subCommand is PatientCommand)
                {
                    // SingleOrDefault gives null when the raw XML has no Patient element and
                    // throws when it has more than one; that exception reaches TryExecuteCommand
                    // and results in GeneralError.
                    var patientElement = currentCommand.RawCommand.Descendants()
                                                            .SingleOrDefault( p => p.Name.LocalName.Equals("Patient"));
                    if(patientElement != null)
                    {
                        XmlNode patient = null;
                        // The Patient element is copied into its own XmlDocument, whose InnerXml
                        // is the Patient markup including the Patient element itself; that markup
                        // is what gets sent to the device.
                        using (XmlReader reader = patientElement.CreateReader())
                        {
                            var document = new XmlDocument();
                            document.Load(reader);
                            patient = document;

                            if(document != null)
                                ExecutePatientCommand(patient);
                        }
                        
                    }
                }


            }

            // Any query answer turns the reply into a new Command with the same ID that holds the
            // collected answers, serialised to XML; otherwise only a NoErr status for the command
            // is published.
            if (ReturnQueryCommands.Any())
            {
                Command cmd = new Command();
                cmd.ID = currentCommand.ID;
                cmd.SubCommandList.AddRange(ReturnQueryCommands);
                BroadcastReturnStatus(cmd);
            }
            else
                broadcastState(NoErr);

            // Reaching this point means every sub command ran; failures surface as exceptions, not
            // as a false return.
            return true;
        }

        /// <summary>
        /// Reads the device state named by the query and appends it to ReturnQueryCommands, using
        /// the same command types a client sends.
        /// </summary>
        private void ExecuteQueryCommand(SubCommand subCommand)
        {
            var query = subCommand as QueryCommand;

            //Handle query command
            if (query == null)
                return;

            // interrupt is reported as true when the channel's presentation state is Tone; routing
            // and transducer are converted from device enums to their command forms.
            if (query.Query == QueryType.Channel1)
            {
                var channel = new ChannelCommand();
                channel.Channel = enums.Channel.Channel1;
                channel.MaxLevelOut = remoteLogic.MaxIntensityChannel1;
                channel.level = remoteLogic.IntensityChannel1;
                channel.present = remoteLogic.ToneSwitchChannel1;
                channel.interrrupt = (remoteLogic.PresentationStateChannel1 ==
                                      PresentationState.Tone);
                channel.Transducer = new TransducerCommand
                                         {
                                             routing =
                                                 DeviceToCommandConverters.EarsideToXmlCommandRouting(
                                                     remoteLogic.Channel1Routing),
                                             type =
                                                 DeviceToCommandConverters.TransducerToXmlCommandTransducer(
                                                     remoteLogic.IXTADORTransducer1)
                                         };

                // The channel reports either a FrequencySignal with its frequency or a plain
                // Signal, depending on whether its input is a frequency signal; it never fills in
                // both.
                if (DeviceToCommandConverters.IsFrequencySignal(remoteLogic.InputChannel1))
                {
                    channel.FrequencySignal = new FrequencySignal
                                                  {
                                                      Signal =
                                                          EnumConverter.InputChannel2SignalType(
                                                              remoteLogic.InputChannel1,
                                                              remoteLogic.Channel1Routing),
                                                      frequency = remoteLogic.FrequencyChannel1
                                                  };
                }
                else
                {
                    channel.Signal = new Signal
                                         {
                                             SignalType =
                                                 EnumConverter.InputChannel2SignalType(remoteLogic.InputChannel1,
                                                                                       remoteLogic.Channel1Routing)
                                         };
                }

                ReturnQueryCommands.Add(channel);
            }
            else if (query.Query == QueryType.Channel2)
            {
                // Same mapping as for Channel1, but reading the Channel2 properties.
                var channel = new ChannelCommand();
                channel.Channel = enums.Channel.Channel2;
                channel.MaxLevelOut = remoteLogic.MaxIntensityChannel2;
                channel.level = remoteLogic.IntensityChannel2;
                channel.present = remoteLogic.ToneSwitchChannel2;
                channel.interrrupt = (remoteLogic.PresentationStateChannel2 ==
                                      PresentationState.Tone);
                channel.Transducer = new TransducerCommand
                {
                    routing =
                        DeviceToCommandConverters.EarsideToXmlCommandRouting(
                            remoteLogic.Channel2Routing),
                    type =
                        DeviceToCommandConverters.TransducerToXmlCommandTransducer(
                            remoteLogic.IXTADORTransducer2)
                };

                if (DeviceToCommandConverters.IsFrequencySignal(remoteLogic.InputChannel2))
                {
                    channel.FrequencySignal = new FrequencySignal
                    {
                        Signal =
                            EnumConverter.InputChannel2SignalType(remoteLogic.InputChannel2,
                                                                  remoteLogic.Channel2Routing),
                        frequency = remoteLogic.FrequencyChannel2
                    };
                }
                else
                {
                    channel.Signal = new Signal
                    {
                        SignalType =
                            EnumConverter.InputChannel2SignalType(remoteLogic.InputChannel2,
                                                                  remoteLogic.Channel2Routing)
                    };
                }

                ReturnQueryCommands.Add(channel);
            }
            else if (query.Query == QueryType.Patient)
            {
                // handle command execution   

                PatientCommand patient = new PatientCommand();

                // Patient data comes from the device session as XML; an empty reply logs an error
                // and adds nothing, so the reply can lack a patient entry.
                string patientXml = deviceManager.RemoteAud.GetSessionData(1);

                if (string.IsNullOrEmpty(patientXml))
                {
                    logger.Error("Error getting patient from device.");
                    return;
                }

                var doc = new XmlDocument();
                doc.LoadXml(patientXml);

                // Each field takes the text of the first element with that tag anywhere in the
                // document, or an empty string when there is none.
                patient.FirstName = ExtractString(doc.GetElementsByTagName("FirstName"), String.Empty);
                patient.LastName = ExtractString(doc.GetElementsByTagName("LastName"), String.Empty);
                patient.Id = ExtractString(doc.GetElementsByTagName("Id"), String.Empty);
                patient.Guid = ExtractString(doc.GetElementsByTagName("Guid"), String.Empty);
                patient.Gender = ExtractString(doc.GetElementsByTagName("Gender"), String.Empty);
                patient.DateOfBirth = ExtractString(doc.GetElementsByTagName("DateOfBirth"), String.Empty);

                ReturnQueryCommands.Add(patient);
            }
        }

        /// <summary>
        /// Only nodes[0] is used; any later elements with the same tag are ignored.
        /// </summary>
        private string ExtractString(XmlNodeList nodes, string defaultValue)
        {
            if (nodes.Count == 0)
            {
                return defaultValue;
            }
            return nodes[0].InnerText;
        }

        private void ExecutePatientCommand(XmlNode patient)
        {
            // Passes the patient markup straight to the device session; no field checks happen
            // here.
            DeviceManager.RemoteAud.UpdateSessionData(patient.InnerXml);
        }

        private int ExecuteWaveFileCommand(SubCommand subCommand)
        {
            int errCode = NoErr;

            var wavefileCmd = subCommand as WaveFile;

            // A command without a CD or word list reuses the last ones; with no earlier value it
            // throws, which TryExecuteCommand maps to CdNotSet or WordlistNotSet.
            if (string.IsNullOrEmpty(wavefileCmd.cd))
            {
                if (string.IsNullOrEmpty(WaveFileCd))
                {
                    throw new CdNotSetException();
                }
                else
                {
                    wavefileCmd.cd = WaveFileCd;
                }
            }

            if (string.IsNullOrEmpty(wavefileCmd.wordList))
            {
                if (string.IsNullOrEmpty(WaveFileWordList))
                {
                    throw new WordListNoSetException();
                }
                else
                {
                    wavefileCmd.wordList = WaveFileWordList;
                }
            }
            // A negative calibration level means the device does not know the CD, and this is
            // reported as CdNotFound.
            double calLevel = deviceManager.RemoteAud.GetCdCalibrationLevel(wavefileCmd.cd);

            if (calLevel < 0)
            {
                throw new CdNotFoundException();
            }

            // Example: cd "A", wordList "B" and word "w1" give the directory \Storage
            // Card\Wavefiles\A\B, the file name w1.wav and the full path \Storage
            // Card\Wavefiles\A\B\w1.wav; a word that already ends in .WAV, in any case, gets no
            // second extension.
            string wvRoot = @"\Storage Card\Wavefiles";
            string wvDirectory = string.Format(@"{0}\{1}\{2}",
                                               wvRoot,
                                               wavefileCmd.cd,
                                               wavefileCmd.wordList);
            string wvFilename = string.Format("{0}{1}",
                      wavefileCmd.word, (wavefileCmd.word.EndsWith(".WAV", StringComparison.OrdinalIgnoreCase)) ? string.Empty : ".wav");

            string fileName = string.Format(@"{0}\{1}",
                                            wvDirectory, wvFilename);

            // Rejects paths that leave the Wavefiles root once resolved; for example, a cd of
            // "..\X" normalises to a path outside the root and is reported as WaveFileNotFound.
            if (!IsUnderFolder(wvRoot, wvDirectory) || !IsUnderFolder(wvRoot, fileName))
            {
                throw new WaveFileNotFoundException();
            }

            // When the device exposes no IFileHandler, the existence check is skipped and the path
            // is loaded without it.
            var fh = deviceManager.Device.GetInterface<IFileHandler>();

            if (fh != null)
            {
                var wavfiles = fh.GetFileNames(wvDirectory, wvFilename);

                var hasWaveFile = wavfiles.Any();

                if (!hasWaveFile)
                {
                    throw new WaveFileNotFoundException();
                }
            }

            // Keep track of current values
            WaveFileCd = wavefileCmd.cd;
            // These values are stored only after every check has passed, so a failed wave file
            // command leaves the fallback CD and word list unchanged.
            WaveFileWordList = wavefileCmd.wordList;

            BroadcastStatus(fileName);

            if (remoteLogic != null)
            {
                // The path and calibration level go to the test logic; when remoteLogic is null
                // the checks still run but nothing is loaded.
                remoteLogic.LoadWaveFile(fileName, calLevel);
            }

            return errCode;
        }

        private static bool IsUnderFolder(string baseFolder, string path)
        {
            // The root gets exactly one trailing separator, so a sibling folder such as Wavefiles2
            // fails the prefix test; GetFullPath resolves . and .. segments before the comparison,
            // which ignores case.
            string root = Path.GetFullPath(baseFolder.Replace('\\', Path.DirectorySeparatorChar))
                              .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                          + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void ExecuteDelay(SubCommand subCommand)
        {
            var delayCmd = subCommand as Delay;

            if (delayCmd != null)
            {
                // DelayTime is in milliseconds, so 1500 gives 00:00:01.5000000; the sleep blocks
                // the thread running the command and delays every later sub command.
                var ts = new TimeSpan(0, 0, 0, 0, delayCmd.DelayTime);

                System.Threading.Thread.Sleep(ts);

                BroadcastStatus(ts.ToString() + " Delay executed");
            }
        }

        private void ExecuteChannelCommand(SubCommand subCommand)
        {
            var chanCmd = subCommand as ChannelCommand;

            // Reset for each channel command; only the Signal branch below can set it to true
            // again.
            isSpeechPlayBack = false;

            int newIntensity = chanCmd.level;
            Channel whichChannel = enums.Channel.Channel1;

            BroadcastStatus("Executing Channel Command");
            // Check to see if level has been set
            if (newIntensity <= 120 && remoteLogic.Audiometer != null)
            {
                // Levels above 120 skip this block; the UnsetLevel default of -32768 passes the
                // 120 test but fails the UnsetLevel test, so an omitted level never changes
                // intensity.
                if (chanCmd.Channel == enums.Channel.Channel1)
                {
                    if (newIntensity > ChannelCommand.UnsetLevel)
                        remoteLogic.IntensityChannel1 = newIntensity;
                }
                else
                {
                    whichChannel = enums.Channel.Channel2;

                    if (newIntensity > ChannelCommand.UnsetLevel)
                        remoteLogic.IntensityChannel2 = newIntensity;
                }
            }

            if (remoteLogic != null)
            {

                // Check for Transducer node
                if (chanCmd.Transducer != null)
                {
                    // The intensity is applied again after the transducer and routing are changed,
                    // so a given level follows those changes.
                    if (chanCmd.Channel == enums.Channel.Channel1)
                    {
                        remoteLogic.IXTADORTransducer1 = chanCmd.Transducer.Trans;


                        //Set channel Routing
                        remoteLogic.SetRouting("Channel1",
                                               chanCmd.Transducer.routing);

                        if (newIntensity > ChannelCommand.UnsetLevel)
                            remoteLogic.IntensityChannel1 = newIntensity;

                    }
                    else
                    {
                        whichChannel = enums.Channel.Channel2;

                        remoteLogic.IXTADORTransducer2 = chanCmd.Transducer.Trans;


                        //Set channel Routing
                        remoteLogic.SetRouting("Channel2",
                                               chanCmd.Transducer.routing);

                        if (newIntensity > ChannelCommand.UnsetLevel)
                            remoteLogic.IntensityChannel2 = newIntensity;

                    }
                }


                // Check for FrequencySignal node
                if (chanCmd.FrequencySignal != null)
                {
                    // A frequency of 0 leaves the device frequency and stimulus unchanged; any
                    // other value updates both on the target channel.
                    frequency = chanCmd.FrequencySignal.frequency;

                    // Only reset the frequency if a frequecy is asserted
                    if (frequency != 0)
                    {
                        if (whichChannel == enums.Channel.Channel1)
                        {
                            remoteLogic.FrequencyChannel1 = frequency;
                            remoteLogic.SetStimulus(enums.Channel.Channel1,
                                                    chanCmd.FrequencySignal.Signal);
                        }
                        else
                        {
                            remoteLogic.FrequencyChannel2 = frequency;
                            remoteLogic.SetStimulus(enums.Channel.Channel2,
                                                    chanCmd.FrequencySignal.Signal);
                        }
                    }
                }
                else if (chanCmd.Signal != null)
                {
                    // Set Channel (Broadband Signal)
                    if (whichChannel == enums.Channel.Channel1)
                    {
                        remoteLogic.SetStimulus(enums.Channel.Channel1, chanCmd.Signal.SignalType);
                    }
                    else
                    {
                        remoteLogic.SetStimulus(enums.Channel.Channel2, chanCmd.Signal.SignalType);
                    }

                    // Speech is detected only for a broadband Signal node; a FrequencySignal node
                    // leaves isSpeechPlayBack false.
                    isSpeechPlayBack = CheckForSpeechSignal(chanCmd.Signal.SignalType);
                }

                // present is nullable, and when it is absent the presentation is left as it is;
                // for speech with present true, WaitForCallback is raised before SetPresent, so a
                // quick playback end cannot clear the flag before it is set.
                if (chanCmd.present != null)
                {
                    // End Command w/Present
                    bool present = Convert.ToBoolean(chanCmd.present);

                    // If this is a Speech signal and if present = true..then there is work to do

                    // Wait until Speech player finishes playing 
                    // We are waiting for the callback to finish , This works so that commands will happen in sequence
                    if (present && isSpeechPlayBack )
                    {
                        WaitForCallback = true;
                    }                    

                    remoteLogic.SetPresent(whichChannel, present);
                }
            }

        }

        /// <summary>
        /// The result decides whether ExecuteCommand must wait for playback to end before it
        /// continues.
        /// </summary>
        private bool CheckForSpeechSignal(SignalType type)
        {
            if (type == SignalType.ALNBroadbandSpeech ||
                type == SignalType.BabelBroadbandSpeech ||
                type == SignalType.ALNBroadbandSpeech)
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Publishes (command ID, state) using the ID of the loaded command; nothing is published
        /// without an event aggregator.
        /// </summary>
        private void broadcastState(int state)
        {
            if (eventAggregator != null)
            {
                var tuple = new Tuple<int, int>(currentCommand.ID, state);
                eventAggregator.GetEvent<CommandExecutedStatusEvent>().Publish(tuple);
            }
        }

        private void BroadcastStatus(string status)
        {
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<CommandExecutingEvent>().Publish(status);
            } 
        }

        /// <summary>
        /// Query replies are published as (ID, XML, NoErr), with the XML built by
        /// CommandToXmlConverter.
        /// </summary>
        private void BroadcastReturnStatus(Command cmd) 
        {
            if (eventAggregator != null)
            {
                string tmp = CreateReturnData(cmd);

                Tuple<int,string,int> tuple = new Tuple<int, string, int>(cmd.ID, tmp, NoErr);
                eventAggregator.GetEvent<CommandQueryReturnExecuted>().Publish(tuple);
            }
        }

        private string CreateReturnData(Command cmd)
        {
            var converter = new CommandToXmlConverter();
            return converter.ConvertCommandToXml(cmd);
        }
    }
}
