using System;
using System.IO;
using System.Drawing;
using System.Net;
using System.Resources;


namespace SELTANIA.RReport
{
	public class RImageFile{
		public static String defaultPath="";
		private System.Drawing.Image image=null;
		private bool loaded=false;
		private string name="";
		private string urlLocation="";
		MemoryStream AStream = null;   

		public RImageFile(string n){
			setName(n);
		}
		public string getUrlLocation(){
			if (name.Length==0) return name;
			if (urlLocation.Length==0) return defaultPath+name;
			return urlLocation;
		}
		public void setUrlLocation(string u){
			urlLocation=u;
		}
		public string getName(){
			return name;
		}
		public bool getLoaded(){
			return loaded;
		}
		public void setName(string n){
			// A backslash is searched first and a slash only when there is none. A path keeps its
			// last part as the name and the whole text as the location; a bare name gets
			// defaultPath in front.
			if (name.CompareTo(n)!=0) loaded=false;
			name=n;
			int sl=n.LastIndexOf("\\");
			if (sl==-1) sl=n.LastIndexOf("/");
			if (sl>=0){
				name=n.Substring(sl+1);
				urlLocation=n;
			}else urlLocation=defaultPath+name;
		}

		public System.Drawing.Image getImage(){
			if (!loaded) loadImage();
			return image;
		}
		public void setImage(string n, System.Drawing.Image i){
			setName(n);
			loaded=true;
			image=i;
		}
		public void setImage(System.Drawing.Image i){
			image=i;
		}

		public bool loadImage(){
			String url=urlLocation;
			if (url.Length==0) url=defaultPath+name;
			Image i=null;
			try{
				if (url.IndexOf("http://")==0){
					WebClient client = new WebClient();
					i=loadImageFromStream(client.OpenRead(url));
				}else{
					if (url.IndexOf("file://")==0){
						String opath=url;
						opath=opath.Substring(7);
						i=loadImageFromStream(new FileStream(opath, FileMode.Open, FileAccess.Read, FileShare.Read));
					}else{
						ResourceManager rm = new ResourceManager("Images",GetType().Assembly);
						i=(System.Drawing.Image)rm.GetObject(url);
						if (i==null){
							// read from file
							i=loadImageFromStream(new FileStream(url, FileMode.Open, FileAccess.Read, FileShare.Read));
						}
					}
				}
			}catch (Exception e){
				System.Console.WriteLine(e.Message);
				// A failed load leaves loaded false, so the next getImage tries again.
				return false;
			}
			image=i;
			loaded=true;
			return true;
		}
		private Bitmap loadImageFromStream(Stream s){
			MemoryStream ms=new MemoryStream();
			s.CopyTo(ms);
			byte []b=ms.ToArray();
			s.Close();
			// Image.FromStream needs its stream open for the life of the image, so the copied
			// bytes stay in AStream.
			if (AStream != null) { AStream.Close(); AStream=null; }
			AStream = new MemoryStream(b);
			return (Bitmap) Image.FromStream(AStream);
		}
	}
}
