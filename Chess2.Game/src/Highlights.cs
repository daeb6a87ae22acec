/*
 * Replaces each asterisk-wrapped span in a text with an uppercased, highlight-styled copy. The
 * surrounding text takes a normal style, so the tutorial can mark key words inline.
 */
using System;
using System.Text.RegularExpressions;
using WeltaVan;
using Chess2;

class Highlights
{
  /// <summary>
  /// Matches one or more non-asterisk characters between two asterisks; group 1 holds the inner
  /// word.
  /// </summary>
  private static Regex HighlightedWord = new Regex(@"\*([^\*]+)\*");

  public static string Highlight(string section, string normalStyle, string highlightStyle)
  {
    return normalStyle + HighlightedWord.Replace(section, match =>
    {
        return "{0}{1}{2}".FormatX(highlightStyle, match.Groups[1].Value.ToUpper(), normalStyle);
    });
  }

public static string HighlightRT(string section, string normalStyleOpen, string normalStyleClose, string highlightStyleOpen, string highlightStyleClose)
{
    // For example, "take *pawn* now" becomes normalOpen + "take " + highlightOpen + "PAWN" +
    // highlightClose + " now" + normalClose. The highlight tags end up nested inside the normal
    // tags.
    return normalStyleOpen + HighlightedWord.Replace(section, match =>
    {
        return "{0}{1}{2}".FormatX(highlightStyleOpen, match.Groups[1].Value.ToUpper(), highlightStyleClose);
    }) + normalStyleClose;
}
}
