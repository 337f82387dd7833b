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
            private Func<int, GetSCSInfoRetVal> answer;

            public int Created { get; private set; }

            public ProxyFactory(Func<int, GetSCSInfoRetVal> answer)
            {
                this.answer = answer;
            }

            public ICIMAccessorServiceRS Create()
            {
                return new Proxy(this.answer, ++this.Created);
            }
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
                return this.answer(this.number);
            }
        }

        private static readonly GetSCSInfoArgs Args =
            new GetSCSInfoArgs("127.0.0.1", new ProjectId("P1"), new XmlFormattedVariables("<RevInfArguments />"), "127.0.0.1");

        [Fact]
        public void CommunicationErrorIsRetriedOnNewProxy()
        {
            var factory = new ProxyFactory(n => n == 1 ? throw new CommunicationException() : new GetSCSInfoRetVal("<StationInfo />"));

            GetSCSInfoRetVal result = new CIMAccessorServiceAccessorRS(factory).GetSCSInfo(Args);

            Assert.Equal("<StationInfo />", result.XML);
            Assert.Equal(2, factory.Created);
        }

        [Fact]
        public void UnsupportedActionFailsAtOnceWithNG()
        {
            var factory = new ProxyFactory(n => throw new ActionNotSupportedException());

            var ex = Assert.Throws<CIMException>(() => new CIMAccessorServiceAccessorRS(factory).GetSCSInfo(Args));

            Assert.Equal(AgentResult.NG, ex.Result);
            Assert.Equal(ErrorCodeDetailCIMAgent.AccessorServiceMethodNotFound, ex.ErrorCode);
            Assert.Equal(1, factory.Created);
        }

        [Fact]
        public void RetriesRunningOutGiveCommunicationError()
        {
            var factory = new ProxyFactory(n => throw new CommunicationException());

            var ex = Assert.Throws<CIMException>(() => new CIMAccessorServiceAccessorRS(factory).GetSCSInfo(Args));

            Assert.Equal(AgentResult.Abnormal, ex.Result);
            Assert.Equal(ErrorCodeDetailCIMAgent.AccessorServiceCommunicationError, ex.ErrorCode);
            Assert.Equal(RetryChecker.MaxRetryCount + 1, factory.Created);
        }
    }
}
