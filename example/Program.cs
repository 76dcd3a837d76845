/*
 * Entry point that builds one of two scenes, drives it by setting Input axes and buttons, advances
 * it in fixed 1/60 s steps through PlayerLoop.Step, and writes what happened to a TextWriter. Main
 * picks the scenario from the first argument. RunPlatformer and RunLD follow a script of inputs,
 * each waiting on frame counts or on a scene value such as position, health, approval or build
 * index. Each returns its scene after the final report.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    // Unity's part: builds a scene in code from the project's classes, feeds input, runs frames and prints
    // what the scene does. dotnet run --project example -- platformer | ld
    public static class Program
    {
        public const float FrameTime = 1f / 60f;

        public static int Main(string[] args)
        {
            // With no argument the game is "", which falls through to the usage message and exit
            // code 2.
            string game = args.Length > 0 ? args[0] : "";
            if (game == "platformer")
                RunPlatformer(Console.Out);
            else if (game == "ld")
                RunLD(Console.Out);
            else
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- platformer | ld");
                return 2;
            }
            return 0;
        }

        public static void Frames(float seconds)
        {
            // Time advances by summing floats, so the step count is about seconds times 60.
            // Frames(FrameTime) runs exactly one step, because t then equals FrameTime and the
            // test fails.
            for (float t = 0f; t < seconds; t += FrameTime)
                PlayerLoop.Step(FrameTime);
        }

        // the hero runs, jumps, and attacks the enemy when it comes near
        public static PlatformerScene RunPlatformer(System.IO.TextWriter output)
        {
            PlatformerScene scene = PlatformerScene.Build();
            Frames(0.5f);
            output.WriteLine("hero stands at x {0:F1}, y {1:F1}, playing {2}", scene.player.transform.position.x, scene.player.transform.position.y, scene.playerAnim.m_current);

            Input.SetAxis("Horizontal", 1f);
            Frames(0.4f);
            output.WriteLine("hero runs right: x {0:F1}, speed {1:F1}, playing {2}", scene.player.transform.position.x, scene.player.GetComponent<Rigidbody2D>().velocity.x, scene.playerAnim.m_current);
            Input.SetAxis("Horizontal", 0f);

            Input.SetButton("Fire1", true);
            float top = 0f;
            // Fire1 is held for 30 single frames, and the highest y reached in that time is
            // recorded.
            for (int i = 0; i < 30; i++)
            {
                Frames(FrameTime);
                top = Math.Max(top, scene.player.transform.position.y);
            }
            Input.SetButton("Fire1", false);
            Frames(1f);
            // The reported height counts from y 10.
            output.WriteLine("hero jumps {0:F1} high and lands at y {1:F1}, playing {2}", top - 10f, scene.player.transform.position.y, scene.playerAnim.m_current);

            float health = scene.enemyHealth.m_health;
            // This runs up to 600 frames, 10 s, and stops at the first frame where the enemy's
            // health differs from the value read before.
            for (int i = 0; i < 600 && scene.enemyHealth.m_health == health; i++)
            {
                Vector3 toEnemy = scene.enemy.transform.position - scene.player.transform.position;
                // "Near" means within 30 on x and within 20 of a point 10 above the hero on y.
                bool near = Math.Abs(toEnemy.x) < 30f && Math.Abs(toEnemy.y - 10f) < 20f;
                // The hero moves toward the enemy at full input, or at 0.4 once near. Math.Sign
                // gives 0 when the x values are equal.
                Input.SetAxis("Horizontal", Math.Sign(toEnemy.x) * (near ? 0.4f : 1f));
                // Near the enemy, the trigger is pressed only on every 20th frame, about three
                // presses a second, rather than held.
                Input.SetAxis("Right Trigger", near && i % 20 == 0 ? 1f : 0f);
                Frames(FrameTime);
            }
            Input.SetAxis("Horizontal", 0f);
            Input.SetAxis("Right Trigger", 0f);
            output.WriteLine("hero attacks: the enemy's health goes from {0} to {1}", health, scene.enemyHealth.m_health);
            Frames(0.2f);
            output.WriteLine("the enemy is knocked to x {0:F1}, y {1:F1}", scene.enemy.transform.position.x, scene.enemy.transform.position.y);
            return scene;
        }

        // the boy walks to the adult, is cute until the adult is charmed, and leaves by the door
        public static LDScene RunLD(System.IO.TextWriter output)
        {
            LDScene scene = LDScene.Build();
            Frames(0.2f);
            Input.SetAxis("Horizontal", 1f);
            // The boy walks until x 125, short of the adult at x 150.
            while (scene.player.transform.position.x < 125f)
                Frames(FrameTime);
            Input.SetAxis("Horizontal", 0f);
            output.WriteLine("the boy walks to the adult: x {0:F1}, energy {1:F2}, adult's approval {2:F2}", scene.player.transform.position.x, scene.energy.m_energy, scene.adultScript.m_approval);

            Input.SetButton("Fire3", true);
            // This runs at most 30 one-second blocks of holding Fire3 and stops once approval
            // reaches 1.
            for (int second = 1; second <= 30 && scene.adultScript.m_approval < 1f; second++)
            {
                Frames(1f);
                output.WriteLine("cute for {0} s: approval {1:F2}", second, scene.adultScript.m_approval);
            }
            Input.SetButton("Fire3", false);
            Frames(1f);
            // A destroyed barrier compares equal to null, so this prints true once the barrier is
            // removed.
            output.WriteLine("the adult is charmed: smitten {0}, adults won here {1}, barrier gone {2}", scene.adultScript.m_artSmitten.activeSelf, scene.exit.m_adultCount, scene.barrier == null);

            Input.SetAxis("Horizontal", 1f);
            // This walks right for up to 600 frames, stopping as soon as the active scene's build
            // index leaves 0.
            for (int i = 0; i < 600 && SceneManager.GetActiveScene().buildIndex == 0; i++)
                Frames(FrameTime);
            Input.SetAxis("Horizontal", 0f);
            output.WriteLine("the boy leaves: level {0} loads, adults charmed in all {1}", SceneManager.GetActiveScene().buildIndex, LD_sceneManager.m_adultTotalCount);
            return scene;
        }
    }
}
