/*
 * Copies a video into the user's Personal folder under a numbered name for posting to Facebook,
 * tells the user where the copy is, opens that folder if asked, then opens the upload page. The
 * number comes from a counter in an XML file in the application data folder; Upload sets that path
 * before GetFileIndex and SetFileIndex use it.
 */
using System;
using System.IO;
using System.Xml;



namespace PAShell.Feature.Share
{
	class FacebookHelper
	{
		string m_strCredentialsFile;
		
		public FacebookHelper()
		{
			m_strCredentialsFile = null;
		}

		public void Upload(string file)
		{
			if(!File.Exists(file))
				return;

			m_strCredentialsFile = PAShell.PASystem.ConfigReader.GetAppDataFileName("fileindex.xml");

			string num = "";
			int val;
			// The first run finds no counter, writes 0 and uses the unnumbered name; the next run
			// reads 0, stores 1 and adds 1 to the name. Any error here falls back to the
			// unnumbered name.
			try
			{

				num = GetFileIndex();
				if (!string.IsNullOrEmpty(num))
				{
					val = int.Parse(num);
					val++;
					num = val.ToString();
					SetFileIndex(val);  //save it immediatly
				}
				else
					SetFileIndex(0);
			}
			catch (Exception e)
			{
				e.ToString();//You can throw away an unused local variable to avoid compile warnin.
				num = "";
			}

			string strOutputFile =  "Print Artist E-card.avi";
			if (!string.IsNullOrEmpty(num))
			{
				strOutputFile = "Print Artist E-card " + num + ".avi";
			}

			string strFullPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), strOutputFile);
			// Overwrites an earlier copy of the same name.
			File.Copy(file, strFullPath, true);
			if (File.Exists(strFullPath))
			{
				string strMsg = App.StrDict["strFacebookMsg"];
				string str = String.Format(strMsg, strOutputFile);
				string cap = App.StrDict["strFacebook"];
				if (FacebookStyledMessageBox.Show(str, cap)
					== System.Windows.MessageBoxResult.Yes)
				{
					System.Diagnostics.Process.Start(Path.GetDirectoryName(strFullPath));
				}

				// The upload page opens whatever the user answered.
				System.Diagnostics.Process.Start("http://www.facebook.com/video/?upload");
			}
		}

		/// <summary>
		/// Null when the file is missing, when FacebookFileIndex appears other than once, or when
		/// it has no index child.
		/// </summary>
		string GetFileIndex()
		{
			string result = null;
			if (File.Exists(m_strCredentialsFile))
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(m_strCredentialsFile);
				XmlNodeList nodes = doc.GetElementsByTagName("FacebookFileIndex");
				if (nodes.Count != 1)
				{
					return null;
				}

				XmlNode node = nodes[0];
				try
				{
					result = node["index"].InnerText;
				}
				catch (Exception e)
				{
					e.ToString();
					result = null;
				}
			}
			return result;
		}

		void SetFileIndex(int value)
		{
			// Rewrites the whole file as UTF-16 XML holding only the index.
			XmlTextWriter text1 = new XmlTextWriter(m_strCredentialsFile, System.Text.Encoding.Unicode);
			text1.WriteStartDocument();
			text1.WriteStartElement("FacebookFileIndex");
			text1.WriteElementString("index", value.ToString());
			text1.WriteEndElement();
			text1.WriteEndDocument();
			text1.Close();
		}
	}
}
