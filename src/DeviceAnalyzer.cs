/*
 * Sorts the device into performance grades from its hardware. The constructor reads the model,
 * graphics memory, system memory and processor count from Unity's SystemInfo, grades graphics,
 * memory and processor separately, then takes the lowest grade as the total. The steps must run in
 * that order, because the total is computed from the three grades. The model check runs last, so
 * its fixed High grades replace everything computed before it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///     Данный класс определяет производительность устройства
/// </summary>
public class DeviceAnalyzer
{
    //Графическая память
    //Оперативная память
    //Процессор
    //Модель устройства
    public DeviceAnalyzer()
    {
        _deviceModel = SystemInfo.deviceModel;
        _graphicsMemorySize = SystemInfo.graphicsMemorySize;
        _systemMemorySize = SystemInfo.systemMemorySize;
        _processorCount = SystemInfo.processorCount;
        // Unity reports both memory sizes in megabytes, so the thresholds in the Check methods are
        // counts of megabytes.
        CheckGraphics();
        CheckMemory();
        CheckProcessor();
        CheckPerformance();
        CheckSpecialCases();
    }

    public DevicePerformance GraphicsPerformance => _graphicsPerformance;

    public DevicePerformance MemoryPerformance => _memoryPerformance;

    public DevicePerformance ProcessorPerformance => _processorPerformance;

    public DevicePerformance TotalPerformance => _totalPerformance;

    /// <summary>
    /// Always returns false, whatever values were measured.
    /// </summary>
    public bool DeviceWithUnsafeZone => false;
    private int _graphicsMemorySize;
    private int _systemMemorySize;
    private int _processorCount;
    private string _deviceModel;
    /// <summary>
    /// These Low defaults never survive construction, because the constructor assigns every grade
    /// before it returns.
    /// </summary>
    private DevicePerformance _graphicsPerformance = DevicePerformance.Low;
    private DevicePerformance _memoryPerformance = DevicePerformance.Low;
    private DevicePerformance _processorPerformance = DevicePerformance.Low;
    private DevicePerformance _totalPerformance = DevicePerformance.Low;

    private void CheckPerformance()
    {
        // The total is whichever of the three grades has the smallest underlying enum value, so
        // one weak component limits the whole device.
        _totalPerformance = new List<DevicePerformance>
        {
            _graphicsPerformance,
            _memoryPerformance,
            _processorPerformance
        }.Min();
    }

    private void CheckGraphics()
    {
        // Both bounds are inclusive: 256 MB or less is Low, 257 to 512 MB is Medium, and anything
        // above is High.
        if (_graphicsMemorySize <= 256)
            _graphicsPerformance = DevicePerformance.Low;
        else if (_graphicsMemorySize <= 512)
            _graphicsPerformance = DevicePerformance.Medium;
        else
            _graphicsPerformance = DevicePerformance.High;
    }

    private void CheckMemory()
    {
        // The first bound is exclusive and the others inclusive: 1099 MB is ExtraLow, 1100 to 1500
        // is Low, 1501 to 2048 is Medium, and 2049 and up is High. Only this check can produce
        // ExtraLow.
        if (_systemMemorySize < 1100)
            _memoryPerformance = DevicePerformance.ExtraLow;
        else if (_systemMemorySize <= 1500)
            _memoryPerformance = DevicePerformance.Low;
        else if (_systemMemorySize <= 2048)
            _memoryPerformance = DevicePerformance.Medium;
        else
            _memoryPerformance = DevicePerformance.High;
    }

    private void CheckProcessor()
    {
        // One or two cores give Low, exactly three give Medium, and four or more give High.
        if (_processorCount <= 2)
            _processorPerformance = DevicePerformance.Low;
        else if (_processorCount < 4)
            _processorPerformance = DevicePerformance.Medium;
        else
            _processorPerformance = DevicePerformance.High;
    }

    public void CheckSpecialCases()
    {
        // A substring test is used, so any model string containing either code matches. These
        // branches also overwrite the stored memory size, but they leave the graphics size and
        // core count as they were read.
        if (_deviceModel.Contains("SM-G960"))
        {
            _graphicsPerformance = DevicePerformance.High;
            _memoryPerformance = DevicePerformance.High;
            _processorPerformance = DevicePerformance.High;
            _totalPerformance = DevicePerformance.High;
            _systemMemorySize = 4096;
        }
        else if (_deviceModel.Contains("SM-G965"))
        {
            _graphicsPerformance = DevicePerformance.High;
            _memoryPerformance = DevicePerformance.High;
            _processorPerformance = DevicePerformance.High;
            _totalPerformance = DevicePerformance.High;
            _systemMemorySize = 6144;
        }
    }
}
