/*
 * Checks that InstrumentConfigClient turns each of its start calls into an
 * IInstrumentConfigCommand with the matching action, that the set call carries the given settings,
 * and that replies are matched only to the client's latest request. xUnit builds a new instance of
 * the class for each test, so every test joins a fresh client to the Bus and Events.
 */
using NanoDropQC.Common.Contracts.InstrumentEngine;
using Xunit;

namespace Pegasus.Client.Core.Messaging.Tests
{
    public class InstrumentConfigClientTests : BusTest
    {
        private readonly InstrumentConfigClient _client;

        public InstrumentConfigClientTests()
        {
            _client = Join(new InstrumentConfigClient(Bus, Events));
        }

        [Fact]
        public void ConfigAndCuvetteSettingsAreRequested()
        {
            Assert.Equal(InstrumentConfigAction.GetBenchConfig, Sent<IInstrumentConfigCommand>(_client.StartGetInstrumentConfigCommand).Action);
            Assert.Equal(InstrumentConfigAction.GetCuvetteSettings, Sent<IInstrumentConfigCommand>(_client.StartGetCuvetteSettingsCommand).Action);
            var settings = new CuvetteSettings { LoadingPath = "10mm", GainLevel = 2 };
            var set = Sent<IInstrumentConfigCommand>(() => _client.StartSetCuvetteSettingsCommand(settings));
            Assert.Equal((InstrumentConfigAction.SetCuvetteSettings, settings), (set.Action, set.Settings));
            // The set command was the last one sent, so its correlation id is the one the event
            // filter is checked against.
            AssertFiltered<IInstrumentConfigEvent>(set.CorrelationId);
        }

        [Fact]
        public void ReplyToSupersededRequestIsDropped()
        {
            var first = Sent<IInstrumentConfigCommand>(_client.StartGetInstrumentConfigCommand);
            _client.StartGetCuvetteSettingsCommand();
            Assert.Empty(Reach(Reply<IInstrumentConfigEvent>(first.CorrelationId)));
        }
    }
}
