/*
 * Tests the retry handling of CIMAccessorServiceAccessorRS with a fake proxy factory that counts
 * the proxies it makes and answers each call through a function of the proxy's number. The tests
 * expect the following: a communication error leads to a new proxy and a second try; a failing
 * Close on an open channel is followed by Abort before the retry; an unsupported action fails at
 * once with NG and the method-not-found code; and repeated communication errors end in an Abnormal
 * CIMException after MaxRetryCount plus one proxies.
 */
using System;
using System.ServiceModel;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Utility;
using Welbetor.IA.iPCS.ChronusENG.CIMAgent.Utility;
using Xunit;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Tests
{
    public class CIMAccessorServiceAccessorRSTests
    {
        /// <summary>
        /// Proxy number n (from 1) answers with answer(n).
        /// </summary>
        private class ProxyFactory : IServiceProxyFactory<ICIMAccessorServiceRS>
        {
            /// <summary>
            /// The answer function gets the proxy's number, so a test can make the first proxy fail
            /// and later ones succeed.
            /// </summary>
            private Func<int, GetSCSInfoRetVal> answer;
            /// <summary>
            /// Null selects plain Proxy objects; otherwise each proxy is a ChannelProxy whose Close
            /// throws this exception.
            /// </summary>
            private Exception closeError;

            public int Created { get; private set; }

            public ChannelProxy First { get; private set; }

            /// <param name="closeError">When given, proxies are channels whose Close throws it.</param>
            public ProxyFactory(Func<int, GetSCSInfoRetVal> answer, Exception closeError = null)
            {
                this.answer = answer;
                this.closeError = closeError;
            }

            public ICIMAccessorServiceRS Create()
            {
                if (this.closeError == null)
                {
                    // The pre-increment numbers the first proxy 1 and leaves Created equal to the
                    // count of proxies made.
                    return new Proxy(this.answer, ++this.Created);
                }
                var proxy = new ChannelProxy(this.answer, ++this.Created, this.closeError);
                // Only the first ChannelProxy is kept, so a test can check that it was aborted;
                // later proxies don't replace it.
                this.First = this.First ?? proxy;
                return proxy;
            }
        }

        /// <summary>
        /// An open channel whose Close throws; Abort is counted.
        /// </summary>
        public class ChannelProxy : Proxy, ICommunicationObject
        {
            private Exception closeError;

            public int Aborted { get; private set; }

            public ChannelProxy(Func<int, GetSCSInfoRetVal> answer, int number, Exception closeError)
                : base(answer, number)
            {
                this.closeError = closeError;
            }

            /// <summary>
            /// State is fixed at Opened, so the channel never looks closed or faulted to the code
            /// that uses it.
            /// </summary>
            public CommunicationState State => CommunicationState.Opened;
            public void Close() => throw this.closeError;
            public void Close(TimeSpan timeout) => throw this.closeError;
            /// <summary>
            /// Abort only counts its calls, so a test can assert how often it happened.
            /// </summary>
            public void Abort() => this.Aborted++;
            /// <summary>
            /// Members the tests do not exercise throw NotSupportedException.
            /// </summary>
            public void Open() => throw new NotSupportedException();
            public void Open(TimeSpan timeout) => throw new NotSupportedException();
            public IAsyncResult BeginClose(AsyncCallback callback, object state) => throw new NotSupportedException();
            public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
            public void EndClose(IAsyncResult result) => throw new NotSupportedException();
            public IAsyncResult BeginOpen(AsyncCallback callback, object state) => throw new NotSupportedException();
            public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
            public void EndOpen(IAsyncResult result) => throw new NotSupportedException();
            /// <summary>
            /// The event accessors drop their handlers, so no event is ever raised.
            /// </summary>
            public event EventHandler Closed { add { } remove { } }
            public event EventHandler Closing { add { } remove { } }
            public event EventHandler Faulted { add { } remove { } }
            public event EventHandler Opened { add { } remove { } }
            public event EventHandler Opening { add { } remove { } }
        }

        public class Proxy : ICIMAccessorServiceRS
        {
            private Func<int, GetSCSInfoRetVal> answer;
            private int number;

            public Proxy(Func<int, GetSCSInfoRetVal> answer, int number)
            {
                this.answer = answer;
                this.number = number;
            }

            public GetSCSInfoRetVal GetSCSInfo(GetSCSInfoArgs args)
            {
                // The args are ignored: the answer depends only on the proxy number, and an
                // exception thrown by the answer function comes straight out of this call.
                return this.answer(this.number);
            }
        }

        /// <summary>
        /// One shared request; its contents don't affect the fake answers.
        /// </summary>
        private static readonly GetSCSInfoArgs Args =
            new GetSCSInfoArgs("127.0.0.1", new ProjectId("P1"), new XmlFormattedVariables("<RevInfArguments />"), "127.0.0.1");

        [Fact]
        public void CommunicationErrorIsRetriedOnNewProxy()
        {
            // Proxy 1 throws and proxy 2 answers, so the call succeeds after exactly two proxies
            // are created.
            var factory = new ProxyFactory(n => n == 1 ? throw new CommunicationException() : new GetSCSInfoRetVal("<StationInfo />"));

            GetSCSInfoRetVal result = new CIMAccessorServiceAccessorRS(factory).GetSCSInfo(Args);

            Assert.Equal("<StationInfo />", result.XML);
            Assert.Equal(2, factory.Created);
        }

        [Fact]
        public void FailingCloseOfOpenChannelIsAbortedAndRetried()
        {
            // These are the same answers as above, but each proxy is a channel whose Close throws,
            // so the first proxy has to be aborted before the retry succeeds on proxy 2.
            var factory = new ProxyFactory(
                n => n == 1 ? throw new CommunicationException() : new GetSCSInfoRetVal("<StationInfo />"),
                new CommunicationException("close failed"));

            GetSCSInfoRetVal result = new CIMAccessorServiceAccessorRS(factory).GetSCSInfo(Args);

            Assert.Equal("<StationInfo />", result.XML);
            Assert.Equal(2, factory.Created);
            // First is set here because a close error was given to the factory.
            Assert.Equal(1, factory.First.Aborted);
        }

        [Fact]
        public void UnsupportedActionFailsAtOnceWithNG()
        {
            // Every call throws ActionNotSupportedException; the assertion that Created is 1 shows
            // that no retry is made.
            var factory = new ProxyFactory(n => throw new ActionNotSupportedException());

            var ex = Assert.Throws<CIMException>(() => new CIMAccessorServiceAccessorRS(factory).GetSCSInfo(Args));

            Assert.Equal(AgentResult.NG, ex.Result);
            Assert.Equal(ErrorCodeDetailCIMAgent.AccessorServiceMethodNotFound, ex.ErrorCode);
            Assert.Equal(1, factory.Created);
        }

        [Fact]
        public void RetriesRunningOutGiveCommunicationError()
        {
            // Every call fails; with MaxRetryCount at 3, the test expects four proxies: the first
            // try plus three retries.
            var factory = new ProxyFactory(n => throw new CommunicationException());

            var ex = Assert.Throws<CIMException>(() => new CIMAccessorServiceAccessorRS(factory).GetSCSInfo(Args));

            Assert.Equal(AgentResult.Abnormal, ex.Result);
            Assert.Equal(ErrorCodeDetailCIMAgent.AccessorServiceCommunicationError, ex.ErrorCode);
            Assert.Equal(RetryChecker.MaxRetryCount + 1, factory.Created);
        }
    }
}
