/*
 * Appends diagnostic text to a log file whose name is built from the local time when the logger is
 * created. FromAspects reads a directory from settings and returns null when none is set;
 * otherwise the constructor creates the directory and picks a file name not yet present. Every
 * logging method first checks logPath, so a logger whose setup failed writes nothing, then locks
 * on that string and opens, appends to and closes the file on each call. The data-type methods
 * serialize their argument and pass the text to LogXml, falling back to LogInfo lines when the
 * data is null or serialization throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Fdt;
using MelmeNix.DtmInterop;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;

internal sealed class InteropFileLogger : IInteropLogger
{
    /// <summary>
    /// Null when construction failed; it is not changed afterwards and serves both as the target
    /// file and as the lock object.
    /// </summary>
    private readonly string logPath;

    private InteropFileLogger(string directory)
    {
        // Any exception while creating the directory or probing for files leaves logPath null,
        // which turns every logging method into a no-op.
        try
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            DateTime now = DateTime.Now;
            string fileName = string.Format(CultureInfo.InvariantCulture, StringLookup.bc(1945977842), now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            logPath = Path.Combine(directory, fileName);
            // Collisions get a numeric suffix starting at 2: if both the base name and the name
            // with 2 exist, the loop stops on 3.
            int counter = 2;
            while (File.Exists(logPath))
            {
                fileName = string.Format(CultureInfo.InvariantCulture, StringLookup.bc(1945977742), now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, counter);
                logPath = Path.Combine(directory, fileName);
                counter++;
            }
        }
        catch (Exception)
        {
            logPath = null;
        }
    }

    internal static InteropFileLogger FromAspects(IBaseAspects aspects)
    {
        // A null or empty setting disables logging, so callers must expect a null logger rather
        // than an inert one.
        string directory = aspects.Settings.GetSetting(StringLookup.bc(1945977668), null);
        if (string.IsNullOrEmpty(directory))
        {
            return null;
        }
        return new InteropFileLogger(directory);
    }

    public void LogXml(string title, string xml)
    {
        if (!string.IsNullOrEmpty(logPath))
        {
            lock (logPath)
            {
                // The file is opened in append mode on every call and closed in finally, so no
                // handle stays open between calls.
                StreamWriter writer = new StreamWriter(logPath, append: true);
                try
                {
                    writer.WriteLine(title);
                    writer.WriteLine();
                    // If the text is not well-formed XML, the title and blank line are already
                    // written and only the parse message follows in place of the body.
                    try
                    {
                        // Parsing and re-serializing with SaveOptions.None reindents the XML
                        // across lines.
                        string formatted = XElement.Parse(xml).ToString(SaveOptions.None);
                        writer.WriteLine(formatted);
                        writer.WriteLine();
                        writer.WriteLine();
                    }
                    catch (Exception ex)
                    {
                        writer.WriteLine(StringLookup.bc(1945977659) + ex.Message + StringLookup.bc(1945977567));
                    }
                }
                finally
                {
                    writer.Close();
                }
            }
        }
    }

    public void LogDataType<T>(string title, FdtDatatype<T> data) where T : FdtDatatype<T>
    {
        if (!string.IsNullOrEmpty(logPath))
        {
            // The lock is taken on the path string, so it only excludes callers of this instance
            // and of any other object that locks the same string instance.
            lock (logPath)
            {
                // A null payload logs the title followed by a fixed marker line instead of
                // serialized content.
                if (data == null)
                {
                    LogInfo(title);
                    LogInfo(StringLookup.bc(1945977543));
                    return;
                }
                try
                {
                    // LogXml and LogInfo take the same lock again; Monitor locks are reentrant for
                    // the owning thread, so this nesting does not block.
                    string xml = DataContractHelper.Serialize(data);
                    LogXml(title, xml);
                }
                catch (Exception ex)
                {
                    LogInfo(title);
                    LogInfo(StringLookup.bc(1945977595) + ex.Message + StringLookup.bc(1945977567));
                }
            }
        }
    }

    /// <summary>
    /// Follows the same path as LogDataType, differing only in the lookup keys for its marker and
    /// error lines.
    /// </summary>
    public void LogDataType3<T>(string title, FdtDatatype<T> data) where T : FdtDatatype<T>
    {
        if (!string.IsNullOrEmpty(logPath))
        {
            lock (logPath)
            {
                if (data == null)
                {
                    LogInfo(title);
                    LogInfo(StringLookup.bc(1945977473));
                    return;
                }
                try
                {
                    string xml = DataContractHelper.Serialize(data);
                    LogXml(title, xml);
                }
                catch (Exception ex)
                {
                    LogInfo(title);
                    LogInfo(StringLookup.bc(1945977509) + ex.Message + StringLookup.bc(1945977567));
                }
            }
        }
    }

    public void LogInfo(string message)
    {
        if (!string.IsNullOrEmpty(logPath))
        {
            lock (logPath)
            {
                StreamWriter writer = new StreamWriter(logPath, append: true);
                try
                {
                    writer.WriteLine(message);
                    // The blank line after each message separates entries in the file.
                    writer.WriteLine();
                }
                finally
                {
                    writer.Close();
                }
            }
        }
    }

    public void LogException(Exception exception)
    {
        if (string.IsNullOrEmpty(logPath))
        {
            return;
        }
        lock (logPath)
        {
            StreamWriter writer = new StreamWriter(logPath, append: true);
            try
            {
                // A header is written once, then each exception in the InnerException chain gets
                // its type name, its message and, when present, its stack trace.
                writer.WriteLine(StringLookup.bc(1945977419));
                while (exception != null)
                {
                    writer.WriteLine(StringLookup.bc(1945977452) + exception.GetType().Name);
                    writer.WriteLine(StringLookup.bc(1945977371) + exception.Message);
                    if (!string.IsNullOrEmpty(exception.StackTrace))
                    {
                        writer.WriteLine(StringLookup.bc(1945977354));
                        writer.WriteLine(exception.StackTrace);
                    }
                    exception = exception.InnerException;
                    // The separator is written only between links of the chain, not after the
                    // innermost exception.
                    if (exception != null)
                    {
                        writer.WriteLine();
                        writer.WriteLine(StringLookup.bc(1945977400));
                    }
                }
            }
            finally
            {
                writer.Close();
            }
        }
    }
}
