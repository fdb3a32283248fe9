using System;
using System.Collections.Generic;
using System.IO;
using PeltaLix;
using PeltaLix.Support;
using PeltaLix.UI;
using UnityEngine;

// Does the host's part: loads a dictionary as a game does, then sets up the components as Unity does,
// and prints the text that they put into the UI Text.
public static class Program {
  /// <summary>
  /// The first two arguments are the dictionary file and the template. Each one after them becomes
  /// a template argument.
  /// </summary>
  public static int Main(string[] args) {
    if (args.Length < 2) {
      Console.Error.WriteLine("usage: Example DICTIONARY TEMPLATE [ARGUMENT...]");
      return 1;
    }

    try {
      LoadDictionary(args[0]);
    } catch (Exception ex) {
      // Only bad data and I/O errors are reported as a message with exit code 1. A cut-off RIFF
      // file counts, since EndOfStreamException is an IOException. Every other exception goes up
      // unchanged.
      if (!(ex is BadDataException || ex is IOException)) throw;
      Console.Error.WriteLine("{0}: {1}", args[0], ex.Message);
      return 1;
    }

    var gameObject = new GameObject();
    var text = gameObject.AddComponent<UnityEngine.UI.Text>();
    if (args.Length > 2) {
      var replacer = gameObject.AddComponent<UiTextArgumentReplacer>();
      for (int i = 2; i < args.Length; ++i) {
        // The third command-line argument is template argument 0, so "%0" takes it.
        replacer.SetArgument(i - 2, args[i]);
      }
    }
    var localizer = gameObject.AddComponent<UiTextLocalizer>();
    localizer.templateText = args[1];
    localizer.UpdateTarget();

    Console.WriteLine(text.text);
    return 0;
  }

  // A file that begins with "RIFF" is a RIFF string dictionary, any other a UTF-8 cookie jar.
  private static void LoadDictionary(string fileName) {
    var stringTable = LocalizationSelector.stringTable;
    using (var reader = new BinaryReader(File.OpenRead(fileName))) {
      bool isRiff = new string(reader.ReadChars(4)) == "RIFF";
      // Both loaders must read from the start, so the four-byte probe is rewound. A file under
      // four bytes cannot match "RIFF".
      reader.BaseStream.Position = 0;
      if (isRiff) {
        new RiffStringDictionaryLoader(reader, stringTable.AddItems, fileName).Load();
      } else {
        var items = new List<KeyValuePair<int, string>>();
        new CookieJarLoader(new StreamReader(reader.BaseStream), items, fileName).Load();
        stringTable.AddItems(items);
      }
    }
    // This runs once, after either loader. It sorts and merges the queued items, as
    // StringTableTests shows.
    stringTable.FinishAdding();
  }
}
