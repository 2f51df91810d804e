// Stand-in for BepInEx's config file: a real file of [Section] and Key = value lines, with each
// description as a comment, read at start and written whenever a value is bound or set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BepInEx.Configuration
{
  public class ConfigFile
  {
    readonly string m_path;
    readonly Dictionary<(string, string), string> m_read = new Dictionary<(string, string), string>();
    readonly List<ConfigEntryBase> m_entries = new List<ConfigEntryBase>();

    public ConfigFile(string path)
    {
      m_path = path;
      if (!File.Exists(path)) return;
      string section = "";
      foreach (string raw in File.ReadAllLines(path))
      {
        string line = raw.Trim();
        if (line.StartsWith("[") && line.EndsWith("]"))
          section = line.Substring(1, line.Length - 2);
        else if (!line.StartsWith("#") && line.IndexOf('=') is int at && at > 0)
          m_read[(section, line.Substring(0, at).Trim())] = line.Substring(at + 1).Trim();
      }
    }

    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
      ConfigEntry<T> entry = new ConfigEntry<T>(this, section, key, defaultValue, description);
      if (m_read.TryGetValue((section, key), out string text))
      {
        try
        {
          entry.m_value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
          // A value that does not parse leaves the default.
        }
      }
      // Binding a section and key that are already bound adds a second entry here, which Save then
      // writes twice; BepInEx instead hands back the entry bound first.
      m_entries.Add(entry);
      Save();
      return entry;
    }

    internal void Save()
    {
      StringBuilder text = new StringBuilder();
      string section = null;
      foreach (ConfigEntryBase entry in m_entries)
      {
        if (entry.Section != section)
        {
          section = entry.Section;
          text.AppendLine($"[{section}]").AppendLine();
        }
        text.AppendLine($"## {entry.Description}");
        text.AppendLine($"{entry.Key} = {entry.Text}").AppendLine();
      }
      Directory.CreateDirectory(Path.GetDirectoryName(m_path));
      File.WriteAllText(m_path, text.ToString());
    }
  }

  public abstract class ConfigEntryBase
  {
    internal string Section, Key, Description;
    internal abstract string Text { get; }
  }

  public class ConfigEntry<T> : ConfigEntryBase
  {
    readonly ConfigFile m_file;
    internal T m_value;

    internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, string description)
    {
      m_file = file;
      Section = section;
      Key = key;
      Description = description;
      m_value = defaultValue;
    }

    public T Value
    {
      get => m_value;
      set
      {
        m_value = value;
        m_file.Save();
      }
    }

    internal override string Text => Convert.ToString(m_value, CultureInfo.InvariantCulture);
  }
}
