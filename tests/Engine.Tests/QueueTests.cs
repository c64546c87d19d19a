/*
 * Fills a queue backed by SQLite from an in-memory Queue, replaces one waiting message, and
 * reopens the database file to check the count, the byte total and the order messages leave in.
 * Each new instance on the same file sees the rows the last one left, down to an empty queue.
 */
using System;
using System.Collections;
using System.IO;
using DrariFen.EvriMex.MessageQueue;
using Xunit;

namespace Engine.Tests
{
    [Collection("Engine")]
    public class QueueTests
    {
        [Fact]
        public void MessagesLeaveTheUploadQueueInOrderAndSurviveAReopen()
        {
            string folder = EngineFixture.NewFolder();
            string db = Path.Combine(folder, "plan-inq-upload.db3");
            SQLiteMessageQueue queue = new SQLiteMessageQueue(db);

            // AddMessagesFromQueue takes the messages out of this queue; the test asserts that it
            // is empty afterwards.
            Queue staged = new Queue();
            foreach (string name in new string[] { "b.txt", "a.txt", "c.txt" })
                staged.Enqueue(new MessageHolder(NewMessage(Path.Combine(folder, name), 10), name));
            queue.AddMessagesFromQueue(staged);
            // The same change to a file already waiting replaces it instead of queuing it twice.
            queue.Enqueue(NewMessage(Path.Combine(folder, "a.txt"), 25), "a.txt");
            Assert.Equal(0, staged.Count);
            // Three rows stay after the replace. The bytes come to 10 for b, 25 for the new a and
            // 10 for c, 45 in all, so the first a's 10 is not counted.
            Assert.Equal(3, queue.GetCount());
            Assert.Equal(45UL, queue.GetBytes());

            SQLiteMessageQueue reopened = new SQLiteMessageQueue(db);
            Assert.Equal(3, reopened.GetCount());
            // b comes out first, the order the files were added in and not the order of their
            // names.
            Assert.Equal(Path.Combine(folder, "b.txt"), reopened.Dequeue().Path);
            // A reopened queue takes its byte total from the stored rows before a change, so
            // the change counts once.
            Assert.Equal(35UL, reopened.GetBytes());
            Message a = reopened.Dequeue();
            Assert.Equal(Path.Combine(folder, "a.txt"), a.Path);
            // a keeps its place in the queue but carries the size of the replacing message.
            Assert.Equal(25UL, a.Size);
            Assert.Equal(Path.Combine(folder, "c.txt"), reopened.Dequeue().Path);
            // Dequeue returns null once the queue is empty, rather than throwing.
            Assert.Null(reopened.Dequeue());
            SQLiteMessageQueue emptied = new SQLiteMessageQueue(db);
            Assert.Equal(0, emptied.GetCount());
            emptied.Enqueue(NewMessage(Path.Combine(folder, "d.txt"), 5), "d.txt");
            // The total starts from zero after the queue was emptied, so it is just d's 5 bytes.
            Assert.Equal(5UL, emptied.GetBytes());
        }

        private static Message NewMessage(string path, ulong size)
        {
            Message msg = new Message();
            msg.MessageID = Guid.NewGuid();
            msg.Type = Message.MessageTypes.Changed;
            msg.Path = path;
            msg.Name = Path.GetFileName(path);
            msg.Size = size;
            msg.LastUpdatedTime = DateTime.Now;
            return msg;
        }
    }
}
