// The start: sets the build list, loads the play level and plays it with scripted input, printing
// what the project's classes compute, until the play is over.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        Host.Reset();
        Host.AddScene(Level.Path, () => Level.current = new Level());
        SceneManager.LoadScene("Level1");
        Host.Frame();
        Host.Frame();
        Level level = Level.current;
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + ", kids banked: " + level.manager.kidsText.text);

        level.Click(level.generator.transform.position);
        level.Point(level.tesla.transform.position);
        Host.Frame();
        Host.Frame();
        Console.WriteLine("Laying a cable from the generator to the Tesla tower, price: " + level.manager.kidsText.text);
        level.Click(level.tesla.transform.position);
        Host.Frame();
        Console.WriteLine("Cable laid, kids banked: " + level.manager.kidsText.text + "; Tesla tower powered: " + level.tesla.light.enabled);

        KidController kid = level.Kid(new Vector3(40f, 1f, 0f));
        Console.WriteLine("A kid walks from " + kid.transform.position + " to the tide pods at " + level.tidePods.position);
        while (kid.state != KidController.KidState.Stunned && Time.time < 60f)
        {
            Host.Frame();
        }
        Console.WriteLine("Zapped at " + kid.transform.position + " after " + Time.time.ToString("0.00") + " s: " + kid.state);

        level.Click(kid.transform.position);
        Console.WriteLine("The janitor is sent for it from the laundry at " + level.janitor.transform.position);
        float banked = level.manager.HarvestedKids;
        while (level.manager.HarvestedKids == banked && Time.time < 60f)
        {
            Host.Frame();
        }
        Host.Frame();
        Console.WriteLine("Back at the laundry after " + Time.time.ToString("0.00") + " s, kid gone: " + (kid == null) + "; kids banked: " + level.manager.kidsText.text);
        return 0;
    }
}
