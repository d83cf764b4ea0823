/// <summary>
/// A source of data files; ReadFile gives null when it has no such file.
/// </summary>
public interface FileReader
{
	string ReadFile(string filename);
}
