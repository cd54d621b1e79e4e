/*
 * Publishes a BrokerService that wraps the local IQueryBroker on a named-pipe WCF endpoint chosen
 * by the quote ID, and reopens it after faults. Start resets the fault count and opens the host.
 * An error while opening, or a Faulted event outside a start, goes to HandleFaults, which arms a
 * one-shot timer whose delay grows with each fault, until the tenth fault drops the host and
 * raises QueryBrokerServiceError. A flag guarded by a reader-writer lock keeps fault events and
 * timer restarts away from a start in progress. Stop cancels the timer and shuts the host; Dispose
 * calls Stop and then releases the lock.
 */
namespace ApplicationQuery.Broker.IPC
{
    using System;
    using System.ServiceModel;
    using System.Threading;

    public class QueryBrokerServer : IDisposable
    {
        private readonly BrokerService _broker;
        private readonly Guid _quoteID;
        /// <summary>
        /// Consecutive faults since the last successful open, changed only through Interlocked.
        /// </summary>
        private int _faultCount;
        private ServiceHost _host;
        private Timer _restartTimer;

        /// <summary>
        /// While true, Host_Faulted and RestartTimer do nothing.
        /// </summary>
        private bool _isStarting = true;
        private ReaderWriterLockSlim _startLock = new ReaderWriterLockSlim();

        public QueryBrokerServer(IQueryBroker localBroker, Guid quoteID)
        {
            this._broker = new BrokerService(localBroker);
            this._quoteID = quoteID;
        }

        public event EventHandler<QueryBrokerServiceErrorEventArgs> QueryBrokerServiceError;

        public bool Running
        {
            get
            {
                // Any exception while reading the host state counts as not running.
                try
                {

                    return _host != null && _host.State == CommunicationState.Opened;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Opens the service host
        /// </summary>
        public void Start()
        {
            // A second Start while a host exists does nothing.
            if (this._host == null)
            {
                Interlocked.Exchange(ref this._faultCount, 0);
                this.StartHost();
            }
        }

        /// <summary>
        /// Closes the service host
        /// </summary>
        public void Stop()
        {
            if (this._restartTimer != null)
            {
                this._restartTimer.Dispose();
                this._restartTimer = null;
            }

            if (this._host != null)
            {
                // A faulted host is aborted because closing a faulted WCF communication object
                // throws.
                if (this._host.State == CommunicationState.Faulted)
                {
                    this._host.Abort();
                }
                else
                {
                    this._host.Close();
                }
                this._host = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Clearing _startLock turns a second Dispose into a no-op.
            if (disposing && this._startLock != null)
            {
                Stop();
                this._startLock.Dispose();
                this._startLock = null;
            }
        }

        protected void OnError(Exception error)
        {
            if (this.QueryBrokerServiceError != null)
            {
                this.QueryBrokerServiceError(this, new QueryBrokerServiceErrorEventArgs(error));
            }
        }

        private bool Starting
        {
            get
            {
                this._startLock.EnterReadLock();
                try
                {
                    return _isStarting;
                }
                finally
                {
                    this._startLock.ExitReadLock();
                }
            }

            set
            {
                this._startLock.EnterWriteLock();
                try
                {
                    _isStarting = value;
                }
                finally
                {
                    this._startLock.ExitWriteLock();
                }
            }
        }

        private void HandleFaults(Exception e)
        {
            if (this._restartTimer == null)
            {
                // The single-argument Timer constructor leaves the timer unarmed until Change is
                // called.
                this._restartTimer = new Timer(this.RestartTimer);
            }

            if (this.RetryOnFault())
            {
                // The period of -1 fires the timer once; the delay is 5 seconds times the count
                // just incremented, so faults 1 to 9 wait 5 to 45 seconds.
                this._restartTimer.Change((int)TimeSpan.FromSeconds(5 * this._faultCount).TotalMilliseconds, -1);
            }
            else
            {
                // At the tenth fault the retries stop, the host is forgotten so a later Start can
                // build a new one, and subscribers get the error.
                this._host = null;
                this.OnError(e);
            }
        }

        private void Host_Faulted(object sender, EventArgs e)
        {
            //While we are starting up don't fault, as failures during startup are handled there.
            if (!this.Starting)
            {
                this.HandleFaults(new Exception("Application Query Broker Faulted"));
            }
        }

        private void RestartTimer(object state)
        {
            if (!this.Starting)
            {
                this.StartHost();
            }
        }

        private bool RetryOnFault()
        {
            // Increments before comparing, so the first fault yields 1 and the tenth yields 10,
            // which ends the retries.
            return Interlocked.Increment(ref this._faultCount) < 10;
        }

        private void StartHost()
        {
            this.Starting = true;

            try
            {
                this._host = new ServiceHost(this._broker);
                // The handler is attached before Open so faults after opening reach HandleFaults.
                this._host.Faulted += Host_Faulted;
                this._host.AddServiceEndpoint(
                    typeof(IQueryBrokerService),
                    new NetNamedPipeBinding(),
                    Constants.GetEndpoint(this._quoteID));

                this._host.Open();
                // Only a successful Open resets the fault count, so repeated open failures keep
                // lengthening the retry delay.
                Interlocked.Exchange(ref this._faultCount, 0);
            }
            catch (Exception ex)
            {
                // This runs while Starting is still true, so a Faulted event raised by the same
                // failure is ignored rather than counted twice.
                this.HandleFaults(ex);
            }
            finally
            {
                // Cleared in finally so later fault events and timer ticks are handled whether or
                // not the open succeeded.
                this.Starting = false;
            }
        }
    }
}
