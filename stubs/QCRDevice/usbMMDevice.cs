// Stand-in for the QCR USB device and its driver calls (Windows USB HID), which do not exist here.
// The device is a folder named by the environment variable QCR_DEVICE: it is present while that
// folder exists; the file "id" holds the device id (the QCR id of t_Couples) and the file
// "readings" the sensor readings, one integer a line, handed out in order.
// sample/ is such a folder (id QCR0001): a washing curve read every 100 ms, a few readings under
// the trigger levels, a rise, then from the first reading at or above 150 a decay from 900 to 80
// with t50 = 10 s and P = 3 (80 + 820 / (1 + (t / 10)^3), a little noise), 80 s long.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace AlmeNia
{
    public class usbMMDevice
    {
        string devicePath;
        bool isAttached;
        bool isAttachedBroken;
        string[] readings;
        int nextReading;
        uint value;

        /// <summary>
        /// 55 asks for a sensor value, 56 for the device model id
        /// </summary>
        public uint DataType;

        public usbMMDevice()
        {
            devicePath = Environment.GetEnvironmentVariable("QCR_DEVICE");
        }

        public bool CheckIfPresentAndGetUSBDevicePath()
        {
            return !String.IsNullOrEmpty(devicePath) && Directory.Exists(devicePath);
        }

        public void OpenReadWriteHandles(bool isPresent)
        {
            isAttached = isPresent && CheckIfPresentAndGetUSBDevicePath();
            if (isAttached)
            {
                isAttachedBroken = false;
                string file = Path.Combine(devicePath, "readings");
                readings = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
                nextReading = 0;
            }
        }

        /// <summary>
        /// Keeps the attached state current while the device stays attached
        /// </summary>
        public void ReadWriteFromDevice()
        {
            while (isAttached)
            {
                refreshState();
                Thread.Sleep(100);
            }
        }

        void refreshState()
        {
            if (isAttached && !CheckIfPresentAndGetUSBDevicePath())
            {
                isAttached = false;
                isAttachedBroken = true;
            }
        }

        public void DeviceChanged(int msg, int wParam)
        {
            if (wParam == 0x8000 && !isAttached)  //Arrival
                OpenReadWriteHandles(CheckIfPresentAndGetUSBDevicePath());
            else
                refreshState();
        }

        public bool GetIsAttached()
        {
            refreshState();
            return isAttached;
        }

        public bool GetIsAttachedBroken()
        {
            return isAttachedBroken;
        }

        /// <summary>
        /// The next reading; after the last one the last value stays
        /// </summary>
        public uint GetValue()
        {
            if (isAttached && DataType == 55 && nextReading < readings.Length)
            {
                uint read;
                if (UInt32.TryParse(readings[nextReading].Trim(), out read))
                    value = read;
                nextReading++;
            }
            return value;
        }

        public string GetModel()
        {
            string file = isAttached ? Path.Combine(devicePath, "id") : null;
            return file != null && File.Exists(file) ? File.ReadAllText(file).Trim() : "";
        }

        /// <summary>
        /// The removable disks, each as its root followed by ":\" as the caller expects
        /// </summary>
        public List<string> getUSB_Disk_Letters()
        {
            List<string> disks = new List<string>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Removable && drive.IsReady)
                    disks.Add(drive.RootDirectory.FullName.TrimEnd('/') + "/" + ":\\");
            }
            return disks;
        }
    }
}
