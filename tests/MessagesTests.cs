using Game;
using Xunit;

namespace Tests
{
    public class MessagesTests
    {
        [Fact]
        public void SendReachesSubscriber()
        {
            Messages.Initialize();
            object got = null;
            var owner = new object();
            Messages.Subscribe(MessageID.Game.Message, owner, (sender, data) => got = data);
            Messages.Send(MessageID.Game.Message, this, 5);
            Assert.Equal(5, got);
        }
    }
}
