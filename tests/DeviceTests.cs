/*
 * Points the program at a device directory through the QCR_DEVICE environment variable. The
 * directory holds an id file and a file of newline-separated readings. The test checks that
 * ParentForm reports the device and its model after checkDeviceState(56), and one reading per
 * checkDeviceState(55) call, in file order. The finally block deletes the directory and clears the
 * variable, so later tests see no device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace AlmeNia.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void ParentFormReportsTheDeviceIdAndItsReadingsInOrder()
        {
            string device = Path.Combine(Path.GetTempPath(), "qcr-device-test");
            Directory.CreateDirectory(device);
            // The model must read exactly QCR0042, so the trailing newline is expected to be
            // dropped.
            File.WriteAllText(Path.Combine(device, "id"), "QCR0042\n");
            File.WriteAllText(Path.Combine(device, "readings"), "20\n450\n900\n");
            Environment.SetEnvironmentVariable("QCR_DEVICE", device);
            try
            {
                ParentForm parent = new ParentForm();
                parent.checkDeviceState(56);
                Assert.True(parent.getIsDevicePresent);
                Assert.True(parent.getIsDeviceAttached);
                Assert.Equal("QCR0042", parent.getDeviceModel);
                List<int> readings = new List<int>();
                for (int i = 0; i < 3; i++)
                {
                    parent.checkDeviceState(55);
                    readings.Add(parent.getReadedValue);
                }
                Assert.Equal(new[] { 20, 450, 900 }, readings);
            }
            finally
            {
                Directory.Delete(device, true);
                Environment.SetEnvironmentVariable("QCR_DEVICE", null);
            }
        }
    }
}
