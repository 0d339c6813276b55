// Stand-in for the device's mail composer (UT.Mail): Compose prints the composed mail and keeps it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UT
{
    public class MailMessage
    {
        public string Subject { get; private set; }
        public List<string> To { get; } = new List<string>();
        public List<KeyValuePair<string, byte[]>> Attachments { get; } = new List<KeyValuePair<string, byte[]>>();

        public MailMessage SetSubject(string subject)
        {
            Subject = subject;
            return this;
        }

        /// <summary>
        /// The stub drops the body text and the HTML flag, while the device's composer shows the
        /// body in the mail.
        /// </summary>
        public MailMessage SetBody(string body) => this;

        public MailMessage SetBodyHtml(bool html) => this;

        public void AddTo(string address) => To.Add(address);

        public void AddAttachment(string path) => Attachments.Add(new KeyValuePair<string, byte[]>(Path.GetFileName(path), File.ReadAllBytes(path)));

        public void AddAttachment(string content, string fileName) => Attachments.Add(new KeyValuePair<string, byte[]>(fileName, System.Text.Encoding.UTF8.GetBytes(content)));
    }

    public static class Mail
    {
        public static MailMessage LastComposed { get; private set; }

        public static void Compose(MailMessage message, string title)
        {
            LastComposed = message;
            Console.WriteLine($"Mail \"{title}\" to {string.Join(", ", message.To)}: {message.Subject}");
            foreach (KeyValuePair<string, byte[]> attachment in message.Attachments)
                Console.WriteLine($"  attached {attachment.Key} ({attachment.Value.Length} bytes)");
        }
    }
}
