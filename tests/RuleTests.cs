/*
 * Checks the client's static rules directly, with no service call: how many calls ThreadManager
 * lets run per ID, when state bytes are due for saving, and when SpeedManager holds back a block.
 */
using System;
using System.Threading;
using Brivato.Erp.FileCore;
using Xunit;

namespace Brivato.Erp.FileClient.Tests
{
    /// <summary>
    /// 传输所依赖的规则：线程分配、状态字节保存频率和速度限定
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void CanCallGivesTheNextBlockToTheLeastBusyDocument()
        {
            // Fresh Guid IDs keep these checks apart from entries that other tests leave in
            // ThreadManager's static list.
            string busy = Guid.NewGuid().ToString("N");
            string idle = Guid.NewGuid().ToString("N");
            Assert.True(ThreadManager.CanCall(busy, 2));
            Assert.True(ThreadManager.CanCall(idle, 2));
            // Two open calls fill busy's limit of 2, so busy is refused while idle is still
            // allowed. Two call-backs free it again.
            ThreadManager.OpenCall(busy);
            ThreadManager.OpenCall(busy);
            Assert.False(ThreadManager.CanCall(busy, 2));
            Assert.True(ThreadManager.CanCall(idle, 2));
            ThreadManager.CallBack(busy);
            ThreadManager.CallBack(busy);
            Assert.True(ThreadManager.CanCall(busy, 2));
        }

        [Fact]
        public void StateBytesAreDueOnlyOnceABlockRanMoreThanFrequencyAfterTheLastSave()
        {
            string uniqueId = Guid.NewGuid().ToString("N");
            Assert.False(ThreadManager.NeedSaveStateBytes(uniqueId));
            ThreadManager.CanCall(uniqueId, 1);
            FileThreadInfo info = ThreadManager.threadList[uniqueId];
            // The last save is set Frequency + 10 seconds ago. A block run exactly Frequency
            // seconds after that save is not yet due, while one run a second later is.
            info.LastSaveState = DateTime.Now.AddSeconds(-ClientConfig.Frequency - 10);
            info.LastExecDate = info.LastSaveState.AddSeconds(ClientConfig.Frequency);
            Assert.False(ThreadManager.NeedSaveStateBytes(uniqueId));
            info.LastExecDate = info.LastSaveState.AddSeconds(ClientConfig.Frequency + 1);
            Assert.True(ThreadManager.NeedSaveStateBytes(uniqueId));
            // SaveStateBytes records the save, so nothing is due again until another block runs
            // late enough.
            ThreadManager.SaveStateBytes(uniqueId);
            Assert.False(ThreadManager.NeedSaveStateBytes(uniqueId));
        }

        [Fact]
        public void SpeedLimitHoldsABlockThatWouldPassMaxKBInTheSameSecond()
        {
            // With the limit flag false nothing counts as excess, not even int.MaxValue bytes.
            Assert.False(SpeedManager.ExcessUpload(int.MaxValue, false, 1));
            // The loop sleeps in 10 ms steps until a 1024-byte block passes, which fills the
            // current second's allowance of 1. After that, even one more byte is held.
            while (SpeedManager.ExcessDownload(1024, true, 1))
            {
                Thread.Sleep(10);
            }
            Assert.True(SpeedManager.ExcessDownload(1, true, 1));
        }
    }
}
