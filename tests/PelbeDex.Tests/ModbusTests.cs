using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using RalsaRo;
using Xunit;

namespace PelbeDex.Tests
{
    public class CrcTests
    {
        [Fact]
        public void AppendsTheModbusCrcLowByteFirstAndChecksIt()
        {
            var frame = new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x01, 0, 0 };
            int length = 6;
            new CRC().Append_CRC(frame, ref length, false);
            Assert.Equal(8, length);
            Assert.Equal(new byte[] { 0x84, 0x0A }, new[] { frame[6], frame[7] });
            Assert.True(new CRC().Check_CRC(frame, 8));

            frame[3] ^= 0x01;
            Assert.False(new CRC().Check_CRC(frame, 8));
        }

        [Fact]
        public void LeavesThePreambleOutOfTheSum()
        {
            var frame = new byte[] { 0xFF, 0x01, 0x03, 0x00, 0x00, 0x00, 0x01, 0, 0 };
            int length = 7;
            new CRC().Append_CRC(frame, ref length, true);
            Assert.Equal(9, length);
            Assert.Equal(new byte[] { 0x84, 0x0A }, new[] { frame[7], frame[8] });
        }
    }

    public class ModbusTests
    {
        [Fact]
        public void WritesAndReadsBackAHundredRegistersInOneFrameEach()
        {
            using (var sensor = new SimulatedSensor("pyrominibus", 1))
            {
                var bus = new Modbus(sensor.Port, 9600, Parity.None, StopBits.One, 8, false);
                var list = new InterfaceRequestList(bus);
                byte[] written = new byte[200], read = new byte[200];
                for (int i = 0; i < written.Length; i++) written[i] = (byte)i;
                var results = new List<Interface_Returns>();
                InterfaceRequestFunction done = arg => { results.Add(bus.GetStatus()); return 1; };
                list.InsertAtEnd(new InterfaceRequest { slave = 1, command = 16, address2 = 200, quantity2 = 100, data2 = written, onfinish = done });
                list.InsertAtEnd(new InterfaceRequest { slave = 1, command = 3, address1 = 200, quantity1 = 100, data1 = read, onfinish = done });

                var end = DateTime.Now.AddSeconds(10);
                while (results.Count < 2 && DateTime.Now < end)
                {
                    list.Process();
                    Thread.Sleep(20);
                }
                Assert.Equal(new[] { Interface_Returns.R_MB_OK, Interface_Returns.R_MB_OK }, results.ToArray());
                Assert.Equal(0x0100, sensor.Word(200));
                Assert.Equal(written, read);
            }
        }
    }

    /// <summary>
    /// A bus that records what the request list sends and finishes each transaction as a test says.
    /// </summary>
    class RecordingBus : PelbemexInterface
    {
        public readonly List<InterfaceRequest> Sent = new List<InterfaceRequest>();

        public override void SendRequest(InterfaceRequest request)
        {
            Sent.Add(request);
            status.mode = Interface_Modes.M_MB_WAIT;
            status.return_code = Interface_Returns.R_MB_INIT;
        }

        public void Finish(Interface_Returns result)
        {
            status.mode = Interface_Modes.M_MB_IDLE;
            status.return_code = result;
        }
    }

    public class InterfaceRequestListTests
    {
        static InterfaceRequest Request(byte slave, bool repeat, InterfaceRequestFunction onfinish = null)
        {
            return new InterfaceRequest { slave = slave, command = 3, repeat = repeat, onfinish = onfinish };
        }

        [Fact]
        public void GoodReplyResetsAttemptsThenRequeuesARepeatingRequestAndDropsASingleOne()
        {
            var bus = new RecordingBus();
            var list = new InterfaceRequestList(bus);
            var poll = Request(1, true);
            poll.attempt = 3;
            list.InsertAtEnd(poll);
            list.InsertAtEnd(Request(2, false));
            list.InsertAtEnd(Request(3, false));

            list.Process();
            bus.Finish(Interface_Returns.R_MB_OK);
            list.Process();

            Assert.Equal(2, bus.Sent[1].slave);
            Assert.Equal(3, list.SizeOfList());
            Assert.Equal(1, list.Diagnostics.GoodCommCount);

            bus.Finish(Interface_Returns.R_MB_OK);
            list.Process();

            Assert.Equal(2, list.SizeOfList());
            Assert.Equal(3, bus.Sent[2].slave);
            bus.Finish(Interface_Returns.R_MB_OK);
            list.Process();
            Assert.Equal(1, bus.Sent[3].slave);
            Assert.Equal(0, bus.Sent[3].attempt);
        }

        [Fact]
        public void FirstFailureIsSentAgainAtOnceAndLaterFailuresGoToTheEnd()
        {
            var bus = new RecordingBus();
            var list = new InterfaceRequestList(bus);
            list.InsertAtEnd(Request(1, true));
            list.InsertAtEnd(Request(2, true));

            list.Process();
            bus.Finish(Interface_Returns.R_MB_TO);
            list.Process();
            Assert.Equal(1, bus.Sent[1].slave);
            Assert.Equal(1, bus.Sent[1].attempt);

            bus.Finish(Interface_Returns.R_MB_CRC);
            list.Process();
            Assert.Equal(2, bus.Sent[2].slave);
            Assert.Equal(2, list.SizeOfList());

            var counts = list.Diagnostics;
            Assert.Equal(new[] { 2, 2, 2, 1, 1 }, new[] { counts.BadCommCount, counts.BadInARowCount, counts.BadInARowMax, counts.TimeoutCount, counts.CRCMismatchCount });
        }

        [Fact]
        public void ANonZeroCallbackResultRemovesTheRequestEvenAfterAFailure()
        {
            var bus = new RecordingBus();
            var list = new InterfaceRequestList(bus);
            uint calls = 0;
            list.InsertAtEnd(Request(1, true, arg => ++calls));
            list.InsertAtEnd(Request(2, true));

            list.Process();
            bus.Finish(Interface_Returns.R_MB_MM);
            list.Process();

            Assert.Equal(1u, calls);
            Assert.Equal(1, list.SizeOfList());
            Assert.Equal(2, bus.Sent[1].slave);
        }
    }
}
