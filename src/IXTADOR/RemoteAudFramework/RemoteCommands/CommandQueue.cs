using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using IXTADOR.RemoteAudFramework.Events;
using IXTADOR.RemoteAudFramework.IXTADOR.RemoteConnection;
using Microsoft.Practices.Prism.PubSubEvents;

namespace IXTADOR.RemoteAudFramework.RemoteCommands
{
    public class CommandQueue:IDisposable
    {
        private const int NoErr = 0;
        private const int InvalidCommand = 3;

        /// <summary>
        /// Per instance, so disposing a queue stops only that queue's worker loop.
        /// </summary>
        private volatile bool continueProcessing = true;

        private Thread commandProcesser;
        private ICommandInvoker commandInvoker;
        private readonly EventWaitHandle waitHandle = new AutoResetEvent(false);
        private readonly object locker = new object();
        private readonly Queue<XDocument> commandQueue = new Queue<XDocument>();
        private IEventAggregator eventAggregator; 

        
        /// <summary>
        /// The worker thread starts at once; commands can be queued as soon as the constructor
        /// returns.
        /// </summary>
        public CommandQueue(string xsd, IEventAggregator eventa, bool isStringData, IDeviceManager deviceManager)
        {
            // create our command invoker class
            commandInvoker = new CommandInvoker(xsd,eventa,isStringData);

            this.eventAggregator = eventa;

            // Wire up the RemoteAudiometer
            commandInvoker.DeviceManager = deviceManager;

            continueProcessing = true;

            //start thread
            commandProcesser = new Thread(ExecuteCommands)
                                   {
                                       Name = "IXTADORExecuteCommandsThread"
                                   };
            commandProcesser.Start();            
        }

        private void ExecuteCommands()
        {
            while (continueProcessing)
            {
                XDocument nextCmd = null;

                // Thread will block until new command 
                if (commandQueue.Count == 0)
                {
                    // Unlocks this till the queueu has another item
                    waitHandle.WaitOne();
                }

                //wait for another on the queue
                if (commandQueue.Count > 0)
                {
                    lock (locker)
                    {
                        nextCmd = commandQueue.Dequeue();
                    }

                    // A null document stops the worker thread for good.
                    if (nextCmd == null)
                        return;

                    var res = commandInvoker.TryExecuteCommand(nextCmd);

                    // Success is published by the invoker itself, so only failure codes are
                    // published here, with the id of the failed command or -1.
                    if (res > 0)
                    {
                        broadcastState(commandInvoker.CurrentCommandId, res);
                    }
                }
            }
        }

        private void broadcastState(int currentCommandId, int state)
        {
            if (eventAggregator != null)
            {
                var tuple = new Tuple<int, int>(currentCommandId, state);
                eventAggregator.GetEvent<CommandExecutedStatusEvent>().Publish(tuple);
            }
        }

        public int QueueCommand(XDocument command)
        {
	        // Commands are validated here before queuing and again by the invoker when they run,
	        // so an invalid command is never queued.
	        if (!commandInvoker.PreValidateCommand(command))
                return InvalidCommand;

                lock (locker)
                {
                    //put comand in the queue
                    commandQueue.Enqueue(command);

                    //set the event telling the thread to process commands
                    waitHandle.Set();
                    
                }            

            return NoErr;
        }

        #region IDisposable Members

        /// <summary>
        /// The worker finishes its current command before it stops; commands still in the queue are
        /// dropped.
        /// </summary>
        public void Dispose()
        {
            // Shutdown thread
            continueProcessing = false;
            //tickle the event wait to kill the thread
            waitHandle.Set();
        }

        #endregion
    }
}
