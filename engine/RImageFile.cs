namespace SELTANIA.RReport {
 
 using System;
 using System.Drawing;
 using System.Net;
 using System.Resources;
 using System.IO;

  public class RImageFile {
   private Image image=null;   
   private bool loaded=false;
   private string name="";
   private string urlLocation="";
   
   private System.IO.MemoryStream AStream=null;
  
   /// <summary>
   /// Folder prefix used for names that have no directory.
   /// </summary>
   public static string defaultPath="";

   public RImageFile(string n) {
    setName(n);    
   }
   
   public string getUrlLocation() {
    // An empty name gives an empty location.
    if (name.Length==0) return name;
    if (urlLocation.Length==0) return defaultPath + name;
    return urlLocation;
   }
   
   public void setUrlLocation(string u) {urlLocation=u;}
   
   public string getName() {
     return name;
   }

   public bool getLoaded() {return loaded;}

   // if image file is changed, load image again
   public void setName(string n) {

    // A different name clears loaded, so the next getImage reloads; the same name keeps the cached
    // image.
    if (name.CompareTo(n)!=0) loaded=false;
    name=n;
    // The backslash is searched first, then the slash. For example, "img/logo.png" gives the name
    // "logo.png" and the location "img/logo.png". With no separator, the location is defaultPath
    // plus the name, read at this moment.
    int pos=n.LastIndexOf("\\");
    if (pos==-1) pos=n.LastIndexOf("/");
    if (pos>=0) {
     name = n.Substring(pos+1);
     urlLocation=n;
    } else urlLocation= defaultPath + name;
   }
   
   public Image getImage() {
    if (!loaded) loadImage();
    return image;
   }

   public void setImage(string n,Image i) {
    setName(n);
    // Marking the image loaded makes getImage return it without touching any source.
    loaded=true;
    image=i;
   }

   public void setImage(Image i) {
    // Replaces the image only; name and loaded stay unchanged.
    image=i;
   }

  public bool loadImage() {
  // load the image specified with name
   string location=urlLocation;
   
   // Falls back to defaultPath plus name when no location is set.
   if (location.Length==0) location=defaultPath +name;
   Image im=null;
   try {
    if (location.IndexOf("http://")==0) {
     WebClient request = new WebClient();                
     im = loadImageFromStream(request.OpenRead( location));
    } else 
    if (location.IndexOf("file://")==0) {
     string loc=location;
     loc= loc.Substring(7);
     im = loadImageFromStream(new FileStream(loc,FileMode.Open,FileAccess.Read,FileShare.Read));
    }else {
     ResourceManager manager = new ResourceManager("Images",this.GetType().Assembly);
     // The whole location is used as the resource key; a null result tries it as a file path.
     im = (Image) manager.GetObject(location);    
     if (im==null) im = loadImageFromStream(new FileStream(location,FileMode.Open,FileAccess.Read,FileShare.Read));   
    };
      
   } catch (Exception e) {
    // On any error the message goes to the console and image and loaded stay unchanged, so a later
    // getImage tries again.
    Console.WriteLine(e.Message);
    return false;
   };

   image = im;
   loaded=true;
   return true;
  }

   private System.Drawing.Bitmap loadImageFromStream( System.IO.Stream s) {
    System.IO.MemoryStream content=new System.IO.MemoryStream();
    // The source is read to its end in 8 KB chunks, then closed.
    byte[] chunk=new byte[8192];
    int read;
    while ((read=s.Read(chunk,0,chunk.Length))>0) content.Write(chunk,0,read);
    byte[] BufferStream=content.ToArray();
    s.Close();
 
    // The earlier buffer stream is closed before a new one is kept.
    if (AStream!=null) {
     AStream.Close();
     AStream=null;
    };
 
    AStream=new System.IO.MemoryStream(BufferStream);
    return (Bitmap) System.Drawing.Image.FromStream(AStream);
 
   }
  };

}
