/*
 * Reads files through a static list of readers. The static constructor registers DefaultFileReader
 * first, so every reader added later is asked before it.
 */
using System.Collections.Generic;

public abstract class FileService {
  private static List<FileReader> mReaders;

  static FileService() {
    mReaders = new List<FileReader>();
    AddFileReader(new DefaultFileReader());
  }

  public static string ReadFile(string filename) {
    // Walks from newest to oldest; the first non-null result wins, and null means every reader
    // missed.
    for (int i = mReaders.Count - 1; i >= 0; --i) {
      string result = mReaders[i].ReadFile(filename);
      if (result != null) {
        return result;
      }
    }
    return null;
  }

  public static void AddFileReader(FileReader reader) {
    mReaders.Add(reader);
  }
}
