/*
 * Holds what an answer may trigger: an optional URI and an optional process definition.
 */
using System;
using Meltalia.Tray.Utils.Options;

namespace Meltalia.Tray.Domain.Publications
{
  public class AnswerAction
  {
    public AnswerAction(Option<Uri> url, Option<ProcessDef> process)
    {
      Url = url;
      Process = process;
    }

    public Option<Uri> Url { get; }

    public Option<ProcessDef> Process { get; }
  }
}
