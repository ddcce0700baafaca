// Stands in for the host platform's SDK (SystemCaller and its namespace SystemInterface) that starts and
// finishes levels, gives the language and ad-control string, shows ads and takes payments.
using System;

namespace SystemInterface
{
    // Keeps the namespace in the assembly, so `using SystemInterface;` resolves.
    internal class Placeholder { }
}

public class SystemCaller
{
    public static SystemCaller Instance { get; set; } = new SystemCaller();

    public void StartLevel(string level)
    {
        Console.WriteLine("StartLevel " + level);
    }

    public void FinishLevel(string level)
    {
        Console.WriteLine("FinishLevel " + level);
    }

    // Setting GAME_LANGUAGE, default 0.
    public int LanguageSwitch()
    {
        int language;
        return int.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), out language) ? language : 0;
    }

    // Setting GAME_AD_CONTROL, default "".
    public string ADThirdCtl_Function()
    {
        return Environment.GetEnvironmentVariable("GAME_AD_CONTROL") ?? "";
    }

    public void ADThirdShow_Function(int type)
    {
        Console.WriteLine("ad " + type);
    }

    // The billing stand-in always answers unpaid.
    public virtual bool Purchase()
    {
        Console.WriteLine("Purchase: unpaid");
        return false;
    }
}
