/*
 * Builds the scene, then runs typed commands from standard input.
 */
using System;

public static class Program
{
    public static void Main()
    {
        Host.Build();
        Host.Run(Console.In);
    }
}
