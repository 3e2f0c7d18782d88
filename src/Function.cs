/*
 * Static helpers with no state of their own, apart from two fixed button positions. Two of them
 * change UI objects under the UICamera object: the QA panel and the QQ/WX buttons. The rest copy,
 * delete, read and append to files on disk, or rewrite meta-data values in an XML file. The folder
 * helpers recurse into subfolders and pass over any entry whose path contains svn.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;

public class Function : MonoBehaviour {

	/// <summary>
	/// These are the local positions of the QQ buttons when both QQ and WX buttons show. In QQ-only
	/// mode only their y is kept, and x becomes 0.
	/// </summary>
	private static Vector2 LoginBtnPos = new Vector2(1.6f, -2.86f);
	private static Vector2 InfoBtnPos = new Vector2(1, -1.11f);

	public static void OpenQA(bool isOpen){
		Transform uicamera = GameObject.Find("UICamera").transform;
		Transform qa = uicamera.FindChild("QA");
		// The logging debug flag follows the same switch as the panel's visibility.
		LogMgr.debug = isOpen;
		qa.gameObject.SetActive (isOpen);
	}

	public static void SwitchPlatform(string platform) {
		Transform uicamera = GameObject.Find("UICamera").transform;
		Transform btn_qq = uicamera.FindChild("Login/Style1/Btn_QQ");
		Transform btn_wx = uicamera.FindChild("Login/Style1/Btn_WX");
		Transform info_btn_qq = uicamera.FindChild("PlayerData/Board1/Btn_QQ");
		Transform info_btn_wx = uicamera.FindChild("PlayerData/Board1/Btn_WX");
        // Only WX and QQ are handled; any other string leaves the buttons as they are. Assigning a
        // Vector2 to localPosition sets z to 0.
        switch (platform)
        {
            case "WX":
                btn_wx.gameObject.SetActive(true);
                info_btn_wx.gameObject.SetActive(true);

                btn_qq.localPosition = LoginBtnPos;
                info_btn_qq.localPosition = InfoBtnPos;

                break;
            case "QQ":
                btn_wx.gameObject.SetActive(false);
                info_btn_wx.gameObject.SetActive(false);
                btn_qq.localPosition = new Vector2(0, LoginBtnPos.y);
                info_btn_qq.localPosition = new Vector2(0, InfoBtnPos.y);
                break;
        }
		
	}

	//删除文件夹
	public static void DeleteFolder(string dir)
	{
		// Entries come back as full paths, so the svn test below matches that text anywhere in the
		// path, parent folders included.
		foreach (string d in Directory.GetFileSystemEntries(dir))
		{
			if (File.Exists(d))
			{
				if(d.Contains("svn")) continue;

				FileInfo fi = new FileInfo(d);
				// A flags enum prints as a list of names, so this finds ReadOnly among them. The
				// flag is cleared because File.Delete refuses read-only files.
				if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
					fi.Attributes = FileAttributes.Normal;	

				File.Delete(d);
			}
			else
			{
				if(d.Contains("svn")) continue;
				DirectoryInfo d1 = new DirectoryInfo(d);			
				if(d1.GetFileSystemInfos().Length!=0)
				{
					DeleteFolder(d1.FullName);////递归删除子文件夹
				}
				// A folder that keeps an svn entry stays.
				if(d1.GetFileSystemInfos().Length==0) Directory.Delete(d);
				
			}
		}
	}

	//删除单个文件
	public static void DeleteFile(string fileNameDir)
	{
		Debug.Log(fileNameDir);
		if (File.Exists(fileNameDir))
		{
			Debug.Log("DeleteFile");
			FileInfo fi = new FileInfo(fileNameDir);
			if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
				fi.Attributes = FileAttributes.Normal;
			File.Delete(fileNameDir);
		}
	}

        //文件夹的拷贝
    public static void CopyDirectory(string sourcePath, string destinationPath)
    {
        DirectoryInfo info = new DirectoryInfo(sourcePath);
        // CreateDirectory does nothing if the folder already exists. File.Copy below does not
        // overwrite, so a file already at the destination makes it throw.
        Directory.CreateDirectory(destinationPath);
        foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
        {
            string destName = Path.Combine(destinationPath, fsi.Name);

            if (fsi is System.IO.FileInfo)          
             {
				if (fsi.FullName.Contains("svn")) continue;
                File.Copy(fsi.FullName, destName);
             }
            else
             {
				if (fsi.FullName.Contains("svn")) continue;
                Directory.CreateDirectory(destName);
                CopyDirectory(fsi.FullName, destName);
            }
        }
    }
	
	// 复制单个文件
	public static void CopyFile(string sourcePath,string destinationPath)
	{
        if (File.Exists(sourcePath))
        {
			File.Copy(sourcePath,destinationPath);
		}
	}

	//查找修改xml节点
	public static void UpdateXML(string xmlPath,string searchName, string changeValue)
	{
		// A missing file is ignored. Every meta-data element whose android:name equals searchName
		// gets the new android:value, and the file is saved even if none matched.
		if (File.Exists(xmlPath))
		{
            XmlDocument doc = new XmlDocument();//xml文档
			// With no resolver, external DTDs and entities are not fetched while loading.
			doc.XmlResolver = null;
			doc.Load(xmlPath);//读取xml文件
            XmlNodeList elemList = doc.GetElementsByTagName("meta-data");//获取所有节点资料
			foreach (XmlElement xmlElement in elemList)//遍历每一个节点
			{		
				if(xmlElement.GetAttribute("android:name") == searchName) //如果节点有某特定属性
				{
					xmlElement.SetAttribute("android:value", changeValue); //赋新值
				}
			}
		    doc.Save(xmlPath);//把文档保存回xml文件
		}
	}

	// 读取文件
	public static ArrayList LoadFile(string path, string name)
	{
		//使用流的形式读取
		StreamReader sr =null;
		// Any failure to open, such as a missing file, returns null rather than an empty list; an
		// empty file returns an empty list.
		try{
			sr = File.OpenText(path+"//"+name);
		}catch(System.Exception)
		{
			//路径与名称未找到文件则直接返回空
			return null;
		}
		string line;
		ArrayList arrlist = new ArrayList();
		while ((line = sr.ReadLine()) != null)
		{
			//一行一行的读取
			//将每一行的内容存入数组链表容器中
			arrlist.Add(line);
		}
		//关闭流
		sr.Close();
		sr.Dispose();
		//将数组链表容器返回
		return arrlist;
	}

	// 写入文件
	public static void CreateFile(string path, string name, string info)
	{
		StreamWriter sw;
		FileInfo t = new FileInfo(path+"//"+ name);
		// An existing file is appended to, so each call adds info as one more line at its end.
		if(!t.Exists)
		{
			//如果此文件不存在则创建
			sw = t.CreateText();
		}
		else
		{
			//如果此文件存在则打开
			sw = t.AppendText();
		}

		//以行的形式写入信息
		sw.WriteLine(info);

		//关闭流
		sw.Close();
		//销毁流
		sw.Dispose();
	}

	
}
