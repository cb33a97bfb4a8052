/*
 * Contract for reading an image file by path and returning its content, orientation-corrected, as
 * a stream.
 */
using System;
using System.IO;

public interface IImageOrientationService
{
    Stream FixOrientation(String filePath);
}
