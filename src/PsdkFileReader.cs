/*
 * Reads a file's contents from PSDK game level data, asking for the json type.
 */
using TabTale.Plugins.PSDK;

class PsdkFileReader : FileReader {
  public string ReadFile(string filename) {
    return PSDKMgr.Instance.GetGameLevelDataService().GetDataFileContent(filename, "json");
  }
}
