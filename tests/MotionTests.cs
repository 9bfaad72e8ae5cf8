/*
 * Tests each motion and particle-attractor script alone, on bare objects. Because xUnit constructs
 * the class anew for every test, the constructor loads an empty scene each time, so no object of
 * an earlier test remains. Run turns seconds into a whole count of frames. Particles and Positions
 * write chosen particle positions into a ParticleSystem and read them back. The assembly attribute
 * turns off parallel test runs, because the engine, the loaded scene and PlayerPrefs are static
 * state shared by both test classes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The motion and particle scripts on objects of an empty scene, stepped frame by frame as the
/// engine steps them (0.02 s a frame).
/// </summary>
public class MotionTests
{
    public MotionTests()
    {
        Engine.RegisterScene("Empty", () => { });
        SceneManager.LoadScene("Empty");
    }

    static void Run(float seconds)
    {
        // Rounds rather than truncates, so 0.5 / 0.02 gives 25 frames even if the float quotient
        // lands just under 25.
        for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--)
        {
            Engine.Frame();
        }
    }

    [Fact]
    public void EarthSpinTurnsSpeedDegreesASecondAboutUp()
    {
        EarthSpinScript spin = new GameObject().AddComponent<EarthSpinScript>();
        spin.speed = 30;
        Run(1);
        // After 1 s the local y angle must equal speed to within 0.1, and an unchanged up vector
        // shows the turn is about the y axis only.
        Assert.Equal(30, spin.transform.localEulerAngles.y, 0.1f);
        Assert.Equal(0, (spin.transform.up - Vector3.up).magnitude, 3);
    }

    [Fact]
    public void MoverBobsBetweenHalfAndThree()
    {
        Mover mover = new GameObject().AddComponent<Mover>();
        mover.transform.position = new Vector3(0, 1, 0);
        mover.speed = 5;
        float lowest = 1, highest = 1;
        // 300 frames is 6 s. The bounds let the peak overshoot 3 by up to 0.11 and the low point
        // fall from 0.5 to 0.39.
        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Frame();
            lowest = Math.Min(lowest, mover.transform.position.y);
            highest = Math.Max(highest, mover.transform.position.y);
        }
        Assert.InRange(highest, 3f, 3.11f);
        Assert.InRange(lowest, 0.39f, 0.5f);
    }

    [Fact]
    public void RotationTurnsAboutSixtyTimesASecondWhileSwitchedOn()
    {
        GameObject spinner = new GameObject();
        rotation script = spinner.AddComponent<rotation>();
        script.yRotation = 1;
        Run(1);
        float angle = spinner.transform.localEulerAngles.y;
        // After 1 s a yRotation of 1 must give 58 to 62 degrees.
        Assert.InRange(angle, 58, 62);

        // Switched off, the angle must hold. Switched on again, or reactivated after
        // SetActive(false), it must gain about 30 degrees in 0.5 s.
        script.clickOff();
        Run(0.5f);
        Assert.Equal(angle, spinner.transform.localEulerAngles.y, 3);

        script.clickOn();
        Run(0.5f);
        Assert.InRange(spinner.transform.localEulerAngles.y, angle + 28, angle + 32);

        angle = spinner.transform.localEulerAngles.y;
        spinner.SetActive(false);
        Run(0.5f);
        Assert.Equal(angle, spinner.transform.localEulerAngles.y, 3);

        spinner.SetActive(true);
        Run(0.5f);
        Assert.InRange(spinner.transform.localEulerAngles.y, angle + 28, angle + 32);

        angle = spinner.transform.localEulerAngles.y;
        // A second clickOn while the script is already on must not speed the turn up.
        script.clickOn();
        Run(0.5f);
        Assert.InRange(spinner.transform.localEulerAngles.y, angle + 28, angle + 32);
    }

    static ParticleSystem Particles(MonoBehaviour attractor, params Vector3[] positions)
    {
        ParticleSystem system = attractor.GetComponent<ParticleSystem>();
        var main = system.main;
        // Set before SetParticles, which keeps no more than maxParticles. The MainModule struct
        // writes through to the system, so setting it through the local works.
        main.maxParticles = positions.Length;
        system.SetParticles(Array.ConvertAll(positions, p => new ParticleSystem.Particle { position = p }), positions.Length);
        return system;
    }

    static Vector3[] Positions(ParticleSystem system)
    {
        // Sized to maxParticles, which Particles set to the count given, so every live particle
        // fits; only the first alive entries are read.
        var particles = new ParticleSystem.Particle[system.main.maxParticles];
        int alive = system.GetParticles(particles);
        return Array.ConvertAll(particles[..alive], p => p.position);
    }

    static Transform Target(Vector3 position)
    {
        Transform target = new GameObject().transform;
        target.position = position;
        return target;
    }

    [Fact]
    public void LinearAttractorClosesSpeedTimesDeltaOfTheGapEachFrame()
    {
        particleAttractorLinear attractor = new GameObject().AddComponent<particleAttractorLinear>();
        attractor.target = Target(new Vector3(10, 0, 0));
        ParticleSystem system = Particles(attractor, Vector3.zero, new Vector3(10, 10, 0));
        Engine.Frame();
        Vector3[] after = Positions(system);
        // One frame moves the particle at the origin 1 of the 10 units toward (10,0,0). The one at
        // (10,10,0) likewise closes a tenth of its gap to reach (10,9,0).
        Assert.Equal(0, (after[0] - new Vector3(1, 0, 0)).magnitude, 4);
        Assert.Equal(0, (after[1] - new Vector3(10, 9, 0)).magnitude, 4);
    }

    [Fact]
    public void MoveAttractorGoesSpeedUnitsASecondAndStopsOnTheTarget()
    {
        particleAttractorMove attractor = new GameObject().AddComponent<particleAttractorMove>();
        attractor.target = Target(new Vector3(10, 0, 0));
        ParticleSystem system = Particles(attractor, Vector3.zero);
        Run(1);
        // After 1 s the particle is 5 units along. Two seconds more would carry it to 15, but it
        // must stop exactly on the target at 10.
        Assert.Equal(5, Positions(system)[0].x, 3);
        Run(2);
        Assert.Equal(new Vector3(10, 0, 0), Positions(system)[0]);
    }

    [Fact]
    public void SphericalAttractorMovesParticlesTowardTheTarget()
    {
        particleAttractorSpherical attractor = new GameObject().AddComponent<particleAttractorSpherical>();
        Vector3 target = new Vector3(0, 10, 0);
        attractor.target = Target(target);
        ParticleSystem system = Particles(attractor, new Vector3(10, 0, 0), new Vector3(0, 0, 5));
        Vector3[] before = Positions(system);
        Run(0.5f);
        Vector3[] after = Positions(system);
        for (int i = 0; i < before.Length; i++)
        {
            // Within 0.5 s each particle must more than halve its distance to the target.
            Assert.True((after[i] - target).magnitude < (before[i] - target).magnitude / 2);
        }
    }

    [Fact]
    public void SelfAttractorPullsEachLiveParticleTowardTheNextAndTheLastTowardTheFirst()
    {
        particleAttractorSelf attractor = new GameObject().AddComponent<particleAttractorSelf>();
        ParticleSystem system = Particles(attractor, new Vector3(10, 0, 0), new Vector3(0, 10, 0), new Vector3(0, 0, 10));
        Vector3[] before = Positions(system);
        Engine.Frame();
        Vector3[] after = Positions(system);
        for (int i = 0; i < before.Length; i++)
        {
            // The last particle is compared with the first's new position, so the test expects the
            // first particle to be moved before the last is pulled toward it.
            Vector3 next = i + 1 < before.Length ? before[i + 1] : after[0];
            Assert.True((after[i] - next).magnitude < (before[i] - next).magnitude);
        }
    }
}
