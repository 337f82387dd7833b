/*
 * Wraps a WCF proxy for the local RS accessor service and turns every failure into a CIMException
 * with a specific error code. The constructor obtains a proxy from the injected or default proxy
 * factory. GetSCSInfo passes its own method name and argument array to CallAccessorMethodCore,
 * which invokes the same-named method on the proxy through reflection while holding syncObject.
 * When a call fails, the proxy is released through Dispose so that the next attempt or call builds
 * a fresh one. Only plain communication errors are retried, for as long as RetryChecker allows.
 * The proxy field is the state that Dispose, ConnectIfNotConnected and the call loop read and
 * replace, always under the lock.
 */
using System;
using System.Reflection;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Utility;
using Welbetor.IA.iPCS.ChronusENG.CIMAgent.Utility;
using Welbetor.IA.iPCS.ChronusENG.Log;
using System.ServiceModel;
using System.ServiceModel.Security;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS
{
    /// <summary>
    /// Client Accessor Class for CI Message Service RS
    /// </summary>
    public class CIMAccessorServiceAccessorRS :
        ICIMAccessorServiceAccessorRS,
        ICIMAccessorServiceRS
    {
        /// <summary>
        /// Source of new proxies, used again after each Dispose because Dispose clears proxy and
        /// the next call recreates it.
        /// </summary>
        IServiceProxyFactory<ICIMAccessorServiceRS> factory;
        /// <summary>
        /// Current channel to the service, or null after Dispose; ConnectIfNotConnected fills it
        /// lazily.
        /// </summary>
        ICIMAccessorServiceRS proxy;
        ILogger logger;

        /// <summary>
        /// Guards proxy. C# locks are reentrant, so Dispose can be called from inside
        /// CallAccessorMethodCore while that method already holds this lock.
        /// </summary>
        private object syncObject = new object();

        #region IDisposable メンバ
        /// <summary>
        /// Proxyを破棄、Channelを閉じます
        /// </summary>
        public void Dispose()
        {
            lock (this.syncObject)
            {
                ICommunicationObject cproxy = this.proxy as ICommunicationObject;
                if (cproxy != null)
                {
                    try
                    {
                        // Close on a faulted channel would throw, so Abort is used to tear it down
                        // without the graceful handshake.
                        if (cproxy.State != CommunicationState.Faulted)
                        {
                            cproxy.Close();
                        }
                        else
                        {
                            cproxy.Abort();
                        }
                    }
                    catch (CommunicationException)
                    {
                        // A communication or timeout error during Close is absorbed after
                        // aborting. Because of this, Dispose can run inside the error handlers of
                        // CallAccessorMethodCore without replacing the exception being reported
                        // there.
                        cproxy.Abort();
                    }
                    catch (TimeoutException)
                    {
                        cproxy.Abort();
                    }
                    catch (Exception)
                    {
                        cproxy.Abort();
                        // Any other error still aborts the channel but is rethrown to the caller.
                        throw;
                    }
                    finally
                    {
                        // Cleared even when Close throws, so the next ConnectIfNotConnected builds
                        // a new proxy instead of reusing a dead one.
                        this.proxy = default(ICIMAccessorServiceRS);
                    }
                }
                // Also clears a proxy that is not an ICommunicationObject, which is not closed
                // here.
                this.proxy = default(ICIMAccessorServiceRS);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CIMAccessorServiceAccessorRS(
            IServiceProxyFactory<ICIMAccessorServiceRS> factory = null)
        {
            // A null factory falls back to CIMAccessorServiceProxyFactoryRS, which targets the
            // service on the local machine.
            if (factory == null)
            {
                factory = new CIMAccessorServiceProxyFactoryRS();
            }
            lock (this.syncObject)
            {
                this.factory = factory;

                this.logger = LoggerManager.Instance.GetLoggerByObject(this);

                // The proxy is built at construction, so any exception from factory.Create
                // surfaces from the constructor rather than from the first call.
                this.ConnectIfNotConnected();
            }
        }
        #endregion

        #region IServiceProxyRS implementation
        private void ConnectIfNotConnected()
        {
            // Creates a proxy only when none exists; after Dispose, this is what reconnects.
            if (this.proxy == null)
            {
                this.proxy = factory.Create();
            }
        }

        /// <summary>
        /// エラーXMLの作成処理
        /// </summary>
        private T CreateErrorXml<T>(string name, AgentResult result)
            where T : XMLRetValBase, new()
        {
            // T needs a parameterless constructor; the returned object holds only the error XML
            // built from name and result.
            T ret = new T();
            ret.XML =
                (new ErrorXml(name, result))
                .GetXml("");
            return ret;
        }

        /// <summary>
        /// Accessorメソッドを呼出ます。
        /// </summary>
        /// <param name="name">メソッド名称</param>
        /// <param name="args">メソッド引数</param>
        /// <returns>メソッドの戻り値</returns>
        private GetSCSInfoRetVal CallAccessorMethod(
            string name,
            GetSCSInfoArgs args)
        {
            // Packs the single argument into the object array that reflection passes as the
            // method's parameters.
            object[] array = new object[] { args };

            return this.CallAccessorMethodCore<GetSCSInfoRetVal>(
                name, ref array);

        }

        /// <summary>
        /// Wcfクライアントメソッドを呼出ます。
        /// </summary>
        /// <typeparam name="T">結果XML文字列</typeparam>
        /// <param name="name">操作名称</param>
        /// <param name="objs">引数</param>
        /// <returns>結果XML文字列</returns>
        private T CallAccessorMethodCore<T>(string name, ref object[] objs)
            where T : XMLRetValBase, new()
        {
            // The lock is held for the whole call, including retries. Calls on one instance
            // therefore run one at a time, and none sees a proxy that another thread has just
            // disposed.
            lock (this.syncObject)
            {
                T ret = default(T);
                // A new checker for each call, so retries made during earlier calls do not count
                // against this one.
                RetryChecker retryChecker = new RetryChecker();
                while (true)
                {
                    // Recreates the proxy at the top of each pass after a communication error has
                    // disposed it.
                    ConnectIfNotConnected();
                    // One MethodLogger per attempt; leaving the using block by return, continue or
                    // throw disposes it.
                    using (MethodLogger logMethodAccess =
                        new MethodLogger(logger, "localhost", name))
                    {
                        try
                        {
                            // Finds the public method called name on the proxy's runtime type (for
                            // example GetSCSInfo) and invokes it with objs; the cast requires that
                            // method to return T. Exceptions thrown by the invoked method arrive
                            // wrapped in TargetInvocationException.
                            ret =
                                (T)this.proxy.GetType().InvokeMember(
                                    name,
                                    BindingFlags.InvokeMethod,
                                    null,
                                    this.proxy,
                                    objs);
                            logger.Debug("Result Xml:\n" + ret.XML);
                        }
                        catch (TargetInvocationException ex)
                        {
                            // The inner exception decides the error code. Each branch disposes the
                            // proxy first so that the failed channel is not reused.
                            if (ex.InnerException != null)
                            {
                                var inner = ex.InnerException;
                                // ActionNotSupportedException and both security exceptions derive
                                // from CommunicationException. They must be tested before the
                                // CommunicationException branch, or they would be retried instead
                                // of reported. An unsupported operation is reported as NG with
                                // AccessorServiceMethodNotFound.
                                if (inner is ActionNotSupportedException)
                                {
                                    this.Dispose();
                                    logger.Error(
                                        string.Format("{0} is not supported.", name),
                                        inner);
                                    throw new CIMException(
                                        AgentResult.NG,
                                        Welbetor.IA.iPCS.ChronusENG.ErrorCodeDetailCIMAgent.AccessorServiceMethodNotFound,
                                        string.Format("{0} is not supported.", name),
                                        inner);
                                }
                                else if (
                                    inner is SecurityNegotiationException ||
                                    inner is SecurityAccessDeniedException)
                                {
                                    // Authentication or authorization failures are reported as
                                    // Abnormal with the authentication error code and are not
                                    // retried.
                                    this.Dispose();
                                    logger.Error(
                                        string.Format("{0} is failed. (PermissionError)", name),
                                        inner);
                                    throw new CIMException(
                                        AgentResult.Abnormal,
                                        Welbetor.IA.iPCS.ChronusENG.ErrorCodeDetailCIMAgent.AccessorServiceWcfUserAuthentificationError,
                                        string.Format("{0} is failed. (PermissionError)", name),
                                        inner);
                                }
                                else if (inner is CommunicationException)
                                {
                                    this.Dispose();
                                    // Only plain communication errors reach this retry. The proxy
                                    // has just been dropped, the loop reconnects at the top, and
                                    // RetryChecker decides whether another attempt is allowed.
                                    if (retryChecker.ShallRetry(false))
                                    {
                                        logger.Info("Try to reconnect with CIMAccessorServiceRS.");
                                        retryChecker.CountUp();
                                        // continue leaves both the catch and the using block, so
                                        // this attempt's MethodLogger is disposed before the next
                                        // pass.
                                        continue;
                                    }
                                    else
                                    {
                                        // Once no retry is allowed, the last communication error
                                        // becomes the inner exception of the thrown CIMException.
                                        logger.Error(string.Format("Connection Error:{0}", name), inner);
                                        throw new CIMException(
                                            AgentResult.Abnormal,
                                            Welbetor.IA.iPCS.ChronusENG.ErrorCodeDetailCIMAgent.AccessorServiceCommunicationError,
                                            string.Format("Connection Error:{0}", name),
                                             inner);
                                    }
                                }
                                else if (inner is TimeoutException)
                                {
                                    // Timeouts are reported at once, without a retry.
                                    this.Dispose();
                                    logger.Error(string.Format("{0} is failed. (Timeout)", name), inner);
                                    throw new CIMException(
                                        AgentResult.Abnormal,
                                        Welbetor.IA.iPCS.ChronusENG.ErrorCodeDetailCIMAgent.AccessorServiceTimeoutError,
                                        string.Format("{0} is failed. (Timeout)", name),
                                        inner);
                                }
                                else
                                {
                                    this.Dispose();
                                    logger.Error(string.Format("{0} is failed.", name), inner);
                                    throw new CIMException(
                                        AgentResult.Abnormal,
                                        Welbetor.IA.iPCS.ChronusENG.ErrorCodeDetailCIMAgent.InternalError,
                                        string.Format("{0} is failed.", name),
                                        inner);
                                }
                            }
                            else
                            {
                                // A TargetInvocationException without an inner exception is
                                // reported with the wrapper itself as the cause.
                                this.Dispose();
                                logger.Error(string.Format("{0} is failed.", name), ex);
                                throw new CIMException(
                                    AgentResult.Abnormal,
                                    Welbetor.IA.iPCS.ChronusENG.ErrorCodeDetailCIMAgent.InternalError,
                                    string.Format("{0} is failed.", name),
                                    ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches failures that reflection throws directly, such as a missing
                            // method or a failed cast. A CIMException thrown in the handler above
                            // is not caught here, because an exception raised inside a catch
                            // clause skips the other catch clauses of the same try.
                            this.Dispose();
                            logger.Error(string.Format("{0} is failed.", name), ex);
                            throw new CIMException(
                                AgentResult.Abnormal,
                                Welbetor.IA.iPCS.ChronusENG.ErrorCodeDetailCIMAgent.InternalError,
                                string.Format("{0} is failed.", name),
                                ex);
                        }
                        // Reached only after a successful invocation; every failure path above
                        // either throws or continues.
                        return ret;
                    }
                }
            }
        }
        #endregion IServiceProxyRS implementation

        #region ICIMAccessorServiceRS Implementation
        /// <summary>
        /// ステーション情報を取得します
        /// </summary>
        /// <param name="args">メソッド引数</param>
        /// <returns>メソッドの戻り値</returns>
        public GetSCSInfoRetVal GetSCSInfo(
            GetSCSInfoArgs args)
        {
            // Passes its own name, GetSCSInfo, so the reflective call in CallAccessorMethodCore
            // reaches the proxy method with the same name.
            return this.CallAccessorMethod(MethodBase.GetCurrentMethod().Name, args);
        }
        #endregion
    }
}
