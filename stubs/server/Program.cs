// Stand-in for the two remote services the program calls: the update service read by
// BriledexUtil.CheckUpdates / DownloadAndRun (gerenciador.conf key atualizacoes.endereco) and the SOAP endpoint
// of wsSincroniza (appSettings "webservice"). Listens on 127.0.0.1 only.
//
//   Server.exe <porta> [pasta]      (pasta: default "arquivos" beside the exe)
//
//   any path containing "wsSincroniza"  -> SincronizaHandler (stores what it gets in <pasta>/sincroniza)
//   any path containing "atualizacoes"  -> the update reply: the file <pasta>/atualizacao.txt, three
//                                          lines written by the tester: versão, data (yyyy-MM-dd), link
//   GET /<nome>                         -> the file <pasta>/<nome> (e.g. the installer the link names)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        int port;
        if (args.Length < 1 || !int.TryParse(args[0], out port))
        {
            Console.WriteLine("Uso: Server.exe <porta> [pasta]");
            return;
        }
        string folder = args.Length > 1 ? Path.GetFullPath(args[1])
            : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "arquivos");
        Directory.CreateDirectory(folder);

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Servidor em http://127.0.0.1:{0}/ servindo {1}", port, folder);

        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(delegate { Serve(ctx, folder); });
        }
    }

    private static void Serve(HttpListenerContext ctx, string folder)
    {
        string path = ctx.Request.Url.AbsolutePath;
        Console.WriteLine("{0:HH:mm:ss} {1} {2}", DateTime.Now, ctx.Request.HttpMethod, path);
        try
        {
            if (path.IndexOf("wsSincroniza", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                SincronizaHandler.Handle(ctx, Path.Combine(folder, "sincroniza"));
                return;
            }

            string file;
            if (path.IndexOf("atualizacoes", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                if (ctx.Request.HasEntityBody)
                    using (StreamReader r = new StreamReader(ctx.Request.InputStream))
                        Console.WriteLine("  pedido: " + r.ReadToEnd());
                file = Path.Combine(folder, "atualizacao.txt");
            }
            else
            {
                string name = Path.GetFileName(Uri.UnescapeDataString(path));
                file = name == "" ? null : Path.Combine(folder, name);
            }

            if (file == null || !File.Exists(file))
            {
                Reply(ctx, 404, Encoding.UTF8.GetBytes("Não encontrado"), "text/plain; charset=utf-8");
                return;
            }
            Reply(ctx, 200, File.ReadAllBytes(file),
                file.EndsWith(".txt") ? "text/plain; charset=utf-8" : "application/octet-stream");
        }
        catch (Exception ex)
        {
            Console.WriteLine("  erro: " + ex.Message);
            try { Reply(ctx, 500, Encoding.UTF8.GetBytes(ex.Message), "text/plain; charset=utf-8"); }
            catch { }
        }
    }

    private static void Reply(HttpListenerContext ctx, int status, byte[] data, string contentType)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = contentType;
        ctx.Response.ContentLength64 = data.Length;
        ctx.Response.OutputStream.Write(data, 0, data.Length);
        ctx.Response.OutputStream.Close();
    }
}
