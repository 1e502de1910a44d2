/*
 * Fills a three-slot buffer past capacity and checks its length, the newest-first order and
 * writing through the indexer.
 */
using Xunit;

public class CircularBufferTests {

    [Fact]
    public void NewestIsFirstAndTheOldestIsDroppedWhenFull () {
        var buffer = new CircularBuffer<int> (3);
        buffer.Add (1);
        buffer.Add (2);
        Assert.Equal (2, buffer.Length);
        Assert.Equal (new[] { 2, 1 }, new[] { buffer[0], buffer[1] });

        buffer.Add (3);
        buffer.Add (4);
        // After 4 overwrites 1, index 0 holds 4, so this replaces 4 and leaves the length at 3.
        buffer[0] = 5;
        Assert.Equal (3, buffer.Length);
        Assert.Equal (new[] { 5, 3, 2 }, new[] { buffer[0], buffer[1], buffer[2] });
    }
}
