/*
 * Lets the helicopter hook and carry cargo. A LineRenderer draws the rope from a point fixed to
 * the helicopter through each rope segment, plus the hook while cargo is held. On touching a
 * Cargo-tagged object, non-crane helicopters join it to this body with a FixedJoint at the rope's
 * end, while the crane parents it straight to the helicopter and removes its rigidbody. SetFree
 * undoes either attachment, and DetachOnDeath also puts the cargo back at the pose its Cargo
 * component recorded.
 */
using System;
using UnityEngine;

public class CargoCollector : MonoBehaviour
{
    public Transform[] ropes;
    public Transform hookModel;

    LineRenderer lR;

    Transform tr;
    Transform htr;

    bool taken;
    /// <summary>
    /// Records whether the rope's first segment is currently joined to the helicopter, so Update
    /// changes the joint and physics only when taken flips, not every frame.
    /// </summary>
    bool tC;

    Rigidbody rR;
    CharacterJoint rJ;

    Transform heliJoint;

    Transform oTr;
    /// <summary>
    /// Crane mode destroys the cargo's rigidbody, so its mass is kept here to rebuild it on
    /// release.
    /// </summary>
    float originalMass;

    FixedJoint c;

    Vector3 cargoJeepOffset = new Vector3(0, 0, 0.2f);

    void Start ()
    {
        tr = transform;
        htr = CGame.gameManager.helicopter.transform;

        lR = gameObject.GetComponent<LineRenderer>();
        lR.SetVertexCount(ropes.Length + 1);

        if (CGame.gameManager.mission.Mode == Mission.eMissionMode.Cargo)
        {
            CGame.gameManager.hud.SetHeliMax(1);
        }

        rR = ropes[0].rigidbody;
        rJ = ropes[0].GetComponent<CharacterJoint>();
        taken = false;
        // Taken false with tC true makes the first Update run the release branch, leaving the rope
        // kinematic and unjoined.
        tC = true;

        heliJoint = new GameObject("HeliJoint").transform;
        heliJoint.parent = htr;
        heliJoint.position = rR.transform.position;
    }
	
	void Update ()
    {
        if (taken)
        {
            if (!tC)
            {
                rJ.connectedBody = htr.rigidbody;
                rR.isKinematic = false;
                tC = true;
            }
        }
        else
        {
            if (tC)
            {
                rJ.connectedBody = null;
                rR.isKinematic = true;
                rR.transform.rotation = Quaternion.identity;
                tC = false;
            }

            // While empty, the kinematic first segment is held 0.8 units below the helicopter
            // along its local up axis.
            ropes[0].position = htr.position - htr.up * 0.8f;
        }

        lR.SetPosition(0, heliJoint.position);

        // Vertex 0 is the helicopter point and vertices 1 to ropes.Length follow the segments;
        // with three ropes, vertices 1 to 3 are filled.
        for (int i = 1; i < ropes.Length + 1; i++)
        {
            lR.SetPosition(i, ropes[i - 1].position);
        }

        if (User.ActHelicopterType != HelicopterInfo.eType.TheCrane)
        {
            if (taken)
            {
                // This extra vertex exists only while cargo hangs, because OnTriggerEnter raised
                // the count to ropes.Length + 2.
                lR.SetPosition(ropes.Length + 1, hookModel.position);
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Cargo" && !taken)
        {
            if (User.ActHelicopterType != HelicopterInfo.eType.TheCrane)
            {
                ropes[ropes.Length - 1].rotation = other.transform.rotation;
                ropes[ropes.Length - 1].position = other.transform.position + Vector3.up * .3f;

                hookModel.position = ropes[ropes.Length - 1].position;

                lR.SetVertexCount(ropes.Length + 2);

                hookModel.parent = other.transform;
                hookModel.position = ropes[ropes.Length - 1].position;

                c = other.gameObject.AddComponent<FixedJoint>();

                c.connectedBody = this.rigidbody;
            }
            else
            {
                hookModel.parent = other.transform;

                other.transform.parent = CGame.gameManager.helicopter.transform;
                other.transform.localPosition = other.name.Equals("cargo_jeep") ? cargoJeepOffset : Vector3.zero;
                other.transform.localRotation = Quaternion.identity;

                oTr = other.transform;
                originalMass = other.rigidbody.mass;

                UnityEngine.Object.Destroy(other.rigidbody);
            }

            // The new tag keeps this object from matching the Cargo check again until
            // DetachOnDeath restores it.
            other.tag = "SavedCargo";

            CGame.cameraManager.ResetTarget();
            CGame.cameraManager1.ResetTarget();

            CGame.gameManager.CargoOnHeli();

            taken = true;
        }
    }

    public void SetFree()
    {
        taken = false;
        hookModel.parent = ropes[ropes.Length - 1];
        hookModel.localPosition = new Vector3(0, 0, 0);

        if (User.ActHelicopterType != HelicopterInfo.eType.TheCrane)
        {
            c.transform.parent = null;
            c.rigidbody.isKinematic = false;
            c.rigidbody.detectCollisions = true;
        }
        else
        {
            oTr.parent = null;

            Rigidbody newRigidbody = oTr.gameObject.AddComponent<Rigidbody>();
            newRigidbody.mass = originalMass;
        }

        lR.SetVertexCount(ropes.Length + 1);
    }

    public void DetachOnDeath(Vector3 pos)
    {
        SetFree();

        // SetFree runs first, so the cargo is already unparented and, for the crane, has a
        // rigidbody again before its velocity is zeroed.
        Transform carg = oTr != null ? oTr : c.transform;

        if (carg != null)
        {
            Bounds b = carg.gameObject.collider.bounds;

            carg.tag = "Cargo";

            if (c != null)
            {
                c.connectedBody = null;
            }

            carg.transform.rigidbody.velocity = Vector3.zero;

            Cargo cs = carg.gameObject.GetComponent<Cargo>();
            carg.transform.rotation = cs.startRot;
            carg.transform.position = cs.startPos;   

            if (c != null)
            {
                Destroy(c);
            }
        }
    }
}
