// Stand-in for the SerialKey licence service. A licence server: it refuses, always. It answers
// the SOAP operations authenticate and isRegistered with -1 on http://127.0.0.1:<port>/ and prints
// that address once it listens.
// Usage: mono SerialKeyService.exe <port>
using System;
using System.Net;
using System.Text;

static class SerialKeyService
{
    static void Main(string[] args)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("http://127.0.0.1:" + args[0] + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string action = context.Request.Headers["SOAPAction"].Trim('"');
            string operation = action.Substring(action.LastIndexOf('/') + 1);
            byte[] reply = Encoding.UTF8.GetBytes(
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                "<" + operation + "Response xmlns=\"http://tempuri.org/\"><" + operation + "Result>-1</" + operation + "Result>" +
                "</" + operation + "Response></s:Body></s:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }
    }
}
