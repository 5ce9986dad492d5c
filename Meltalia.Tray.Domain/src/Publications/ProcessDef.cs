/*
 * Names an executable file and its argument string, as referenced by AnswerAction.
 */
namespace Meltalia.Tray.Domain.Publications
{
  public class ProcessDef
  {
    public ProcessDef(string fileName, string arguments)
    {
      FileName = fileName;
      Arguments = arguments;
    }

    public string FileName { get; }

    public string Arguments { get; }
  }
}
