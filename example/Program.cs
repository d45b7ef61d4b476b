using System;
using System.IO;
using System.Text;
using SocialKit.LightRest;

// Builds one multipart/form-data form from arguments name=value (a form value) and name=@path
// (a file from disk), then writes its Content-Type, a blank line and its raw body to standard output.
HttpMultipartMimeForm form = new HttpMultipartMimeForm();
foreach (string argument in args)
{
    int separator = argument.IndexOf('=');
    string name = argument.Substring(0, separator);
    string value = argument.Substring(separator + 1);
    if (!value.StartsWith("@"))
    {
        form.AppendValue(name, value);
        continue;
    }

    try
    {
        form.AddFile(name, value.Substring(1));
    }
    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
    {
        Console.Error.WriteLine(e.Message);
        return 1;
    }
}

using Stream output = Console.OpenStandardOutput();
byte[] header = Encoding.ASCII.GetBytes("Content-Type: " + form.ContentType + "\r\n\r\n");
output.Write(header, 0, header.Length);
byte[] content = form.CreateContent();
output.Write(content, 0, content.Length);
return 0;
