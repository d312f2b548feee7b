// Stand-in for the remote SOAP web service behind SeldaDor.wsSincroniza.wsSincroniza (the
// "Transmitir para Site" of the Users screen): answers the SOAP 1.1 calls of the proxy
// (document/literal, namespace http://tempuri.org/) and stores each DataSet it receives as an
// XML file (with its schema) in the store folder.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

public static class SincronizaHandler
{
	private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
	private const string ServiceNs = "http://tempuri.org/";

	public static void Handle(System.Net.HttpListenerContext ctx, string storeFolder)
	{
		string op = "";
		try
		{
			if (ctx.Request.HttpMethod != "POST")
				throw new InvalidOperationException("Somente POST SOAP é aceito.");

			XmlDocument doc = new XmlDocument();
			using (Stream s = ctx.Request.InputStream)
				doc.Load(s);
			XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
			ns.AddNamespace("soap", SoapNs);
			ns.AddNamespace("ws", ServiceNs);
			XmlElement call = doc.SelectSingleNode("/soap:Envelope/soap:Body/*", ns) as XmlElement;
			if (call == null || call.NamespaceURI != ServiceNs)
				throw new InvalidOperationException("Requisição SOAP inválida.");
			op = call.LocalName;
			if (op != "wsRecebeUsuarios")
				throw new InvalidOperationException("Operação desconhecida: " + op);

			XmlElement dsElement = call.SelectSingleNode("ws:ds", ns) as XmlElement;
			XmlNode codNode = call.SelectSingleNode("ws:codempresa", ns);
			int codempresa;
			if (dsElement == null || codNode == null || !int.TryParse(codNode.InnerText, out codempresa))
				throw new InvalidOperationException("Parâmetros ausentes em " + op + ".");

			DataSet ds = ReadDataSet(dsElement);
			Directory.CreateDirectory(storeFolder);
			string fileName = Path.Combine(storeFolder, string.Format("{0}_{1}_{2:yyyyMMdd_HHmmss_fff}.xml", op, codempresa, DateTime.Now));
			ds.WriteXml(fileName, XmlWriteMode.WriteSchema);
			Console.WriteLine("{0}: {1} tabela(s), {2} linha(s) -> {3}", op, ds.Tables.Count,
				ds.Tables.Count > 0 ? ds.Tables[0].Rows.Count : 0, fileName);

			Reply(ctx, 200, "<" + op + "Response xmlns=\"" + ServiceNs + "\" />");
		}
		catch (Exception ex)
		{
			Console.WriteLine("{0}: erro: {1}", op, ex.Message);
			Reply(ctx, 500, "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>"
				+ System.Security.SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>");
		}
	}

	/// <summary>
	/// A DataSet parameter travels as its inline schema followed by a diffgram.
	/// </summary>
	private static DataSet ReadDataSet(XmlElement dsElement)
	{
		DataSet ds = new DataSet();
		foreach (XmlNode child in dsElement.ChildNodes)
		{
			if (child.NodeType != XmlNodeType.Element)
				continue;
			if (child.LocalName == "schema")
				ds.ReadXmlSchema(new XmlNodeReader(child));
			else if (child.LocalName == "diffgram")
				ds.ReadXml(new XmlNodeReader(child), XmlReadMode.DiffGram);
		}
		return ds;
	}

	private static void Reply(HttpListenerContext ctx, int status, string bodyContent)
	{
		string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs
			+ "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
			+ bodyContent + "</soap:Body></soap:Envelope>";
		byte[] data = Encoding.UTF8.GetBytes(xml);
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = "text/xml; charset=utf-8";
		ctx.Response.ContentLength64 = data.Length;
		ctx.Response.OutputStream.Write(data, 0, data.Length);
		ctx.Response.OutputStream.Close();
	}
}
