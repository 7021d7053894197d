/*
 * Updates a desktop application in place. It stops any running "RENTEVEL.Win" processes, downloads
 * a fixed list of files from a base URL (the first command-line argument, or a default) into the
 * current directory, replaces each existing copy and then relaunches the executable. Each file is
 * downloaded to a ".tmp" path first and is moved over the original only after DownloadFile returns
 * without throwing. If a file fails, the error is printed and the program waits for a key press
 * before going on to the next file.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;
using System.Diagnostics;

namespace AlvaLin
{
    class Program
    {
        static void Main(string[] args)
        {
            // The running processes are killed first so that the executable and its DLLs are not
            // locked when they are deleted and replaced below.
            foreach (var process in Process.GetProcessesByName("RENTEVEL.Win"))
            {
                process.Kill();
            }
            Console.WriteLine("\r\n" +
                              @"                     ____  __.  _____    _________ ___ ___ ________       _____ ____________________ " + "\r\n" +
                              @"                    |    |/ _| /  _  \  /   _____//   |   \\_____  \     /  _  \\______   \______   \" + "\r\n" +
                              @"                    |      <  /  /_\  \ \_____  \/    ~    \/   |   \   /  /_\  \|     ___/|     ___/" + "\r\n" +
                              @"                    |    |  \/    |    \/        \    Y    /    |    \ /    |    \    |    |    |    " + "\r\n" +
                              @"                    |____|__ \____|__  /_______  /\___|_  /\_______  / \____|__  /____|    |____|    " + "\r\n" +
                              @"                            \/       \/        \/       \/         \/          \/                    " + "\r\n" +
                              @"            ");

            Thread.Sleep(1000);
            
            ///Link git repo
            string gitRepoUrl = args.Length > 0 ? args[0] : @"https://updates.example/app/master/";

            string[] files = {"MELNERAUtilities.dll", "RENTEVEL.Win.exe", "Main.Module.dll", "RENTEVEL.Module.Win.dll", "Model.xafml"};
            // The download link is the base URL followed directly by the file name, with no
            // separator added, so a base URL passed as an argument needs a trailing slash, e.g.
            // ".../master/" + "Main.Module.dll".
            foreach (var f in files)
            {
                //folder trên máy chạy
                string workingDirect = Environment.CurrentDirectory;

                //path của file trên máy chạy
                string fileFullPath = Path.Combine(workingDirect, f);
                // Downloading into a sibling ".tmp" file leaves the existing file untouched if the
                // download throws.
                string tempFullPath = fileFullPath + ".tmp";

                //Đường link file tải
                string downloadLink = gitRepoUrl + f;

                try
                {
                    Console.WriteLine("Bat dau tai file " + f);

                    //Tạo Uri từ link tải về
                    var urlAddress = new Uri(downloadLink);

                    //Tạo 1 đối tượng WebClient và tải file về
                    var webUpdateClient = new WebClient();
                    ServicePointManager.Expect100Continue = true;
                    // This setting applies to the whole process and must be made before
                    // DownloadFile so that the HTTPS request uses TLS 1.2.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    webUpdateClient.Headers.Add("User-Agent",
                        "Mozilla/5.0 (Windows NT 6.1; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/46.0.2490.33 Safari/537.36");
                    webUpdateClient.DownloadFile(urlAddress, tempFullPath);

                    //nếu đã file đã tồn tại thì xóa
                    if (File.Exists(fileFullPath))
                    {
                        // File.Move throws if the destination already exists, so the old copy is
                        // deleted first.
                        File.Delete(fileFullPath);
                    }
                    File.Move(tempFullPath, fileFullPath);

                    Console.WriteLine("Hoan thanh tai file: " + f);
                    Console.WriteLine("-------------------------------");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Phat sinh loi! Hay kiem tra ket noi internet.");
                    Console.WriteLine(ex);

                    // The program pauses here so the error stays readable, then continues with the
                    // next file and leaves this one un-updated.
                    Console.ReadKey();
                }
            }

            Thread.Sleep(3000);

            // The application is started again even if some downloads failed.
            Process.Start("RENTEVEL.Win.exe");
        }
    }
}
