/*
 * Turns one member's free/busy snapshot into iCalendar VFREEBUSY text and can save it as a .vfb
 * file named after the member's email address. ToString writes the header with the stamp and
 * range, then one FREEBUSY line per block, then the footer. All times are converted to UTC and
 * written in the same compact format, and every line ends with CRLF as iCalendar requires.
 */
using System;
using System.Text;
using System.IO;
using FreeBusyLib.Data;

namespace FreeBusyLib.Service
{
  public class FreeBusyWriter
  {

    /// <summary>
    /// ToString and ToFile read the snapshot directly, so it must be non-null before either is
    /// called.
    /// </summary>
    public FreeBusyWriter(ProfileMember snapshot)
    {
      this.FreeBusySnapshot = snapshot;
    }

    public ProfileMember FreeBusySnapshot
    {
      get { return _freeBusySnapshot; }
      set { _freeBusySnapshot = value; }
    }

    private void AddHeader(StringBuilder sb)
    {
      NewLine(sb, "BEGIN:VCALENDAR");
      NewLine(sb, "PRODID:-//Microsoft Corporation//Outlook 11.0 MIMEDIR//EN");
      NewLine(sb, "VERSION:2.0");
      NewLine(sb, "METHOD:PUBLISH");
      NewLine(sb, "BEGIN:VFREEBUSY");
      NewLine(sb,"ORGANIZER:/o=ZALBEZA.COM/ou=FIRST ADMINISTRATIVE");
      NewLine(sb, "  GROUP/cn=RECIPIENTS/cn=" + FreeBusySnapshot.FriendEmailAddress);

      sb.Append("DTSTAMP:");
      NewLine(sb, System.DateTime.Now.ToUniversalTime().ToString(DATE_FORMAT_FB));
      sb.Append("DTSTART:");
      NewLine(sb, FreeBusySnapshot.RangeStart.ToUniversalTime().ToString(DATE_FORMAT_FB));
      sb.Append("DTEND:");
      NewLine(sb, FreeBusySnapshot.RangeStop.ToUniversalTime().ToString(DATE_FORMAT_FB));
    }

    private void AddFooter(StringBuilder sb)
    {
      NewLine(sb,"END:VFREEBUSY");
		NewLine(sb,"END:VCALENDAR");


    }
    
    private void AddFreeBusyBlock(StringBuilder sb, FreeBusyBlock block)
    {
      sb.Append("FREEBUSY:");
      // Each block becomes one period: the UTC start stamp, a slash, then the UTC stop stamp.
      sb.Append(block.Start.ToUniversalTime().ToString(DATE_FORMAT_FB));
      sb.Append("/");
      NewLine(sb, block.Stop.ToUniversalTime().ToString(DATE_FORMAT_FB));
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      AddHeader(sb);

      if (FreeBusySnapshot.FreeBusyBlocks != null)
      {
        foreach (FreeBusyBlock block in FreeBusySnapshot.FreeBusyBlocks)
        {
          AddFreeBusyBlock(sb, block);
        }
      }

      AddFooter(sb);
      
      return sb.ToString();
    }

    public string ToFile(string directory)
    {
      // A missing directory, including any missing parents, is created first; CreateText then
      // overwrites any existing file with the same name.
      if (!Directory.Exists(directory))
      {
        Directory.CreateDirectory(directory);
      }
      StringBuilder path = new StringBuilder();
      path.Append(directory);
      path.Append(Path.DirectorySeparatorChar);
      path.Append(FreeBusySnapshot.FriendEmailAddress);
      path.Append(".vfb");
      string fileStr = path.ToString();
      FileInfo file = new FileInfo(fileStr);
      StreamWriter writer = file.CreateText();
      string content = ToString();
      writer.Write(content);
      writer.Close();
      return fileStr;
    }

    private void NewLine(StringBuilder sb, string str)
    {
      sb.Append(str);
      sb.Append(CRLF);
    }

    /// <summary>
    /// T and Z are not format specifiers, so they appear literally: eight date digits, T, six time
    /// digits, then Z.
    /// </summary>
    private static string DATE_FORMAT_FB = "yyyyMMddTHHmmssZ";
    private static string CRLF = "\r\n";

    private ProfileMember _freeBusySnapshot;
  }
}
